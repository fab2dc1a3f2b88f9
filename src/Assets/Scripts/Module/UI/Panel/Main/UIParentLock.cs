/*
 * Runs a parent check: one shape's Shape text is shown as the question, a row of shape images is
 * shown below it, and the user must tap the image that matches. OnCreate fills a pool of candidate
 * ids from the shape table. Refresh then draws one random id per image, leaving out the ids in
 * LastID, stores the draw with SetList and picks one drawn id as the answer. Each image is renamed
 * to its id, so a click compares the parsed name with the answer and broadcasts event 1006 rather
 * than closing the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityFramework;
using DG;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;


//这个东西应该是单独的UI功能	家长锁
public class UIParentLock : UIBase {

    /// <summary>
    /// 问题的文字
    /// </summary>
    public Text QuestionT;

    /// <summary>
    /// 答案的图片 //按顺序拖
    /// </summary>
    public List<Image> ImageList;

    /// <summary>
    /// 所有sprite数据 //这个改为按顺序拖放
    /// </summary>
    public List<GameObject> SpriteList;

    public Button CloseBtn;

    List<Shapedata> _shapedata;

    /// <summary>
    /// 产生图形ID
    /// </summary>
    List<int> _shapeList = new List<int>();

    /// <summary>
    /// 正确的ID
    /// </summary>
    int _right;

    public override void OnBackPressed() {
        //点击back直接无视
    }


    public override void OnCreate() {
        base.OnCreate();
        foreach (Image image in ImageList) {
            GameObject ob = image.gameObject;
            // ob is declared inside the loop, so each listener keeps its own image object instead
            // of sharing the last one.
            ob.GetComponent<Button>().onClick.AddListener(() => OnClick(ob));
        }
        CloseBtn.onClick.AddListener(OnCloseClick);
        // Init must run before Refresh, because Refresh draws from the pool that Init fills.
        Init();
        Refresh("init");
    }


    public override void OnDestroy() {
        base.OnDestroy();

        if (null != ImageList) {
            ImageList.Clear();
        }
    }

    public override void OnVisible() {
        base.OnVisible();
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public override void OnStop() {
        base.OnStop();
    }


    public override void OnResume() {
        base.OnResume();
    }

    public override void OnPause() {
        base.OnPause();
    }


    //生成问题和对应答案的顺序
    void Refresh(string init) {
        ShapeXToData playerdata = XmlManager.Instance.ShapeData;

        //刷新是一道新的题目 所以重置一下上一道出去的题（解决程序打到后台直接刷新的问题）
        if (init == "init") {
            playerdata.ResetCount();
        }

        List<int> idlist = new List<int>();
        List<int> removelist = playerdata.LastID; //上一道问题的和删掉的
        if (removelist != null) {
            // The LastID ids leave the pool only for this draw and are appended back at the end of
            // Refresh, so a new question never reuses them.
            for (int i = 0; i < removelist.Count; i++) {
                _shapeList.Remove(removelist[i]);
            }
        }


        //随机出题目 （考虑那道上一道题目）

        //修改为执行题目的 拿到编号
        for (int j = 0; j < ImageList.Count; j++) {
            // Drawing and then removing keeps the ids distinct, so the pool needs at least as many
            // ids as there are images. Example: pool 1..6 with LastID 2 and 5 leaves 1,3,4,6, and
            // three images might get 4,1,6.
            int num = UnityEngine.Random.Range(0, _shapeList.Count);
            idlist.Add(_shapeList[num]);
            _shapeList.Remove(_shapeList[num]);
        }

        //之后刷新问题 ：放出题目的排列状况到对应的数值就好了。
        playerdata.SetList(idlist);

        LoadImage(idlist);

        //问题的字与对应的
        int qus = UnityEngine.Random.Range(0, idlist.Count); //问题出的索引是从0开始的

        // Ids are 1-based and _right is the id minus one. With the draw 4,1,6 and qus 1, the
        // answer id is 1, so _right is 0.
        _right = idlist[qus] - 1;
 
        SetQusText(idlist, qus);

        _shapeList.AddRange(idlist);
        if (removelist != null) {
            for (int i = 0; i < removelist.Count; i++) {
                _shapeList.Add(removelist[i]);
            }
        }
    }

    /// <summary>
    /// button click func
    /// </summary>
    /// <param name="ob"></param>
    public void OnClick(GameObject ob) {
        int num;
        // A name that fails to parse gives 0, so num - 1 is -1 and counts as a wrong answer.
        int.TryParse(ob.name, out num);

        if (_handelAble) {
            if (num - 1 == _right) {
                // A right answer broadcasts (true, false), a wrong one (false, true), and the
                // close button (false, false).
                BroadcastManager.Broadcast(1006, true, false);
            } else {
                BroadcastManager.Broadcast(1006, false, true);
            }
        }
    }


    /// <summary>
    /// 点击右上角关闭按钮
    /// </summary>
    public void OnCloseClick() {

        //回到进行状态中
        BroadcastManager.Broadcast(1006, false,false);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    void Init() {
        //首先获取数据
         ShapeXToData playerdata = XmlManager.Instance.ShapeData;
        if (playerdata != null && playerdata.List.Count > 0) {
            _shapedata = playerdata.List;

            for (int i = 0; i < _shapedata.Count; i++) {
                _shapeList.Add(_shapedata[i].Id); //这个存放的是Item的Id  而不是其他id
            }
        }

    }

    
    void SetQusText(List<int> qus, int right) {
        Shapedata data = _shapedata[qus[right] - 1];
        QuestionT.text = data.Shape;

    }

    /// <summary>
    /// 投影 贴图（通过名字替换使用这里替换！一次读入所有的Sprite）
    /// </summary>
    void LoadImage(List<int> qus) {
        for (int i = 0; i < ImageList.Count; i++) {
            // Shape data is looked up by id minus one, so the table's ids must run from 1 in list
            // order.
            Shapedata data = _shapedata[qus[i] - 1];
         
            ImageList[i].name = data.Id.ToString();
            ChangePic(ImageList[i], data.Path);
        }
    }

    void ChangePic(Image image, string namePic) {
        // When no sprite name matches, index stays 0 and the first sprite is used; when several
        // match, the last one wins.
        int index = 0;
        if (null != SpriteList) {
            for (int i = 0; i < SpriteList.Count; i++) {
                if (namePic == SpriteList[i].name) {
                    index = i;
                }
            }
        }
        image.sprite = SpriteList[index].GetComponent<SpriteRenderer>().sprite;
    }
}
