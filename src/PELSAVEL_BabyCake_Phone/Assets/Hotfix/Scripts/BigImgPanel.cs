/*
 * Shows a sprite on a button that grows to full scale over half a second; clicking it shrinks the
 * panel to zero and then deactivates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BigImgPanel : MonoBehaviour {
    public Button QRBtn;
    public void Open(Sprite sprite)
    {
        QRBtn.GetComponent<Image>().sprite = sprite;
        QRBtn.onClick.AddListener(OnQRClick);
        this.gameObject.SetActive(true);
        transform.DOScale(Vector3.one, 0.5f);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

    private void OnQRClick()
    {
        transform.DOScale(Vector3.zero, 0.5f).OnComplete(Close);
    }
}
