/*
 * Scrolling year, month and day picker. Open stores a result delegate, wires the buttons, builds
 * one text row per value in each grid and scrolls the grids to the stored birth date. After that,
 * Update reads each grid's vertical position every frame to pick a value. Listening then trims the
 * days to the selected month and caps months and days at today for the current year, rebuilding
 * those two columns. OK passes the three selected strings to the delegate and hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DatePanel : MonoBehaviour {
    public delegate void DateResult(string year, string month, string day);
    public int StartYear = 2001;
    public int EndYear = 2018;

    public Button CancelBtn;
    public Button OkBtn;
    public GridLayoutGroup YearGrid;
    public GridLayoutGroup MonthGrid;
    public GridLayoutGroup DayGrid;

    public GameObject _textPatten;
    private string _year = string.Empty;
    private string _month = string.Empty;
    private string _day = string.Empty;
    private List<string> _yearList = null;
    private List<string> _monthList = null;
    private List<string> _dayList = null;

    private List<int> _initYearLocal;
    private List<int> _initMonthLocal;
    private List<int> _initDayLocal;

    /// <summary>
    /// Last offset read from each grid; Changed rescans the rows only when this differs.
    /// </summary>
    private int _currentYearY;
    private int _currentMonthY;
    private int _currentDayY;

    private DateResult _dateResult;
    void Update () {
        if (_initDayLocal == null || _initDayLocal.Count == 0)
        {
            return;
        }
        // The fifth argument tells Changed which stored offset to update: 0 for year, 1 for month,
        // 2 for day.
        _year = Changed(YearGrid, _initYearLocal, _yearList, _currentYearY, 0, _year);
        _month = Changed(MonthGrid, _initMonthLocal, _monthList, _currentMonthY, 1, _month);
        if (DayGrid != null)
        {
            _day = Changed(DayGrid, _initDayLocal, _dayList, _currentDayY, 2, _day);
        }
     
        Listening();
    }

    public void Open(DateResult result)
    {
        _dateResult = result;
        EventListener();
        // Init runs before activation, so the first Update already finds the lists and offsets.
        Init();
        gameObject.SetActive(true);
    }

    private void EventListener()
    {
        CancelBtn.onClick.AddListener(OnCancelClick);
        OkBtn.onClick.AddListener(OnOkClick);
    }

    private void Init()
    {
        EndYear = System.DateTime.Now.Year;
        _initYearLocal = new List<int>();
        _initMonthLocal = new List<int>();
        _initDayLocal = new List<int>();
        EndYear = System.DateTime.Now.Year;

        // If the start year is not before the current year, the range becomes the eight previous
        // years plus the current one.
        if (StartYear >= EndYear)
        {
            StartYear = EndYear - 8;
        }
        // End values are exclusive, hence EndYear+1; likewise 13 and 32 give months 1 to 12 and
        // days 1 to 31.
        _yearList = SetList(StartYear, EndYear+1, _yearList);
        _monthList = SetList(1, 13, _monthList);
        _dayList = SetList(1, 32, _dayList);
        Initance(YearGrid, _yearList, _initYearLocal);
        Initance(MonthGrid, _monthList, _initMonthLocal);
        Initance(DayGrid, _dayList, _initDayLocal);

        var birthDateArr = ProxyPlayer.Instance.BabyDataList;
        var birthDate = birthDateArr[(int)eBabyDataList.Birth];
        var dateParts = birthDate.Split('-');
        // An empty or partial birth date falls back to today's date.
        if (dateParts.Length < 3)
        {
            dateParts = new string[3];
            var month = System.DateTime.Now.Month;
            var day = System.DateTime.Now.Day;
            dateParts[0] = EndYear.ToString();
            dateParts[1] = month.ToString();
            dateParts[2] = day.ToString();
        }

        if (dateParts.Length == 3)
        {
            // IndexOf matches text exactly, so a zero-padded part such as "05" is not found and
            // that grid keeps its position.
            var datePartIndex = _yearList.IndexOf(dateParts[0]);
            if (datePartIndex >= 0)
            {
                var pointX = YearGrid.GetComponent<RectTransform>().anchoredPosition.x;
                // The grid moves up 80 per row; for example, list index 3, the third real year,
                // gives an offset of 160.
                var pointY = (datePartIndex - 1) * (int)80;
                YearGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(pointX, pointY);
            }

            datePartIndex = _monthList.IndexOf(dateParts[1]);
            if (datePartIndex >= 0)
            {
                var pointX = MonthGrid.GetComponent<RectTransform>().anchoredPosition.x;
                var pointY = (datePartIndex - 1) * (int)80;
                MonthGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(pointX, pointY);
            }

            datePartIndex = _dayList.IndexOf(dateParts[2]);
            if (datePartIndex >= 0)
            {
                var pointX = DayGrid.GetComponent<RectTransform>().anchoredPosition.x;
                var pointY = (datePartIndex - 1) * (int)80;
                DayGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(pointX, pointY);
            }
        }

    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    private void OnCancelClick()
    {
        Close();
    }

    private void OnOkClick()
    {
        if (_dateResult != null)
        {
            // A column whose position never matched a row passes an empty string.
            _dateResult(_year, _month, _day);
        }
        Close();
    }


    private void Listening()
    {
        // Day limits need both year and month, and nothing is trimmed when there is no day grid.
        if (_year == string.Empty || _month == string.Empty || DayGrid == null)
        {
            return;
        }
        var month = int.Parse(_month);
        var year = int.Parse(_year);
        // Odd months up to July and even months from August get 31 days; 9 and 11 fall through to
        // the next branch with 30 days.
        if ((month < 8 && month % 2 != 0) || (month > 7 && month % 2 == 0))
        {
            _dayList = SetList(1, 32, _dayList);
        } else if ((month > 2 && month < 8 && month % 2 == 0) || (month > 8 && month % 2 != 0))
        {
            _dayList = SetList(1, 31, _dayList);
        } else if (year % 400 == 0 || (year % 4 == 0 && year % 100 != 0))
        {
            _dayList = SetList(1, 30, _dayList);
        }
        else
        {
            _dayList = SetList(1, 29, _dayList);
        }

        var nowYear = System.DateTime.Now.Year;
        var nowMonth = System.DateTime.Now.Month;
        // In the current year the month list ends at this month, and choosing this month or a
        // later one also caps the days at today.
        if (nowYear == year && nowMonth <= month)
        {
            _monthList = SetList(1, nowMonth+1, _monthList);
            var nowDay = System.DateTime.Now.Day;
            _dayList = SetList(1, nowDay+1, _dayList);
        }
        else
        {
                _monthList = SetList(1, 13, _monthList);
        }
               

        if (DayGrid.transform.childCount != 0)
        {
            for (int i = 0; i < DayGrid.transform.childCount; i++)
            {
                Destroy(DayGrid.transform.GetChild(i).gameObject);
            }
        }
        Initance(DayGrid, _dayList, _initDayLocal);

        if (MonthGrid.transform.childCount != 0)
        {
            for (int i = 0; i < MonthGrid.transform.childCount; i++)
            {
                Destroy(MonthGrid.transform.GetChild(i).gameObject);
            }
        }
        Initance(MonthGrid, _monthList, _initMonthLocal);
    }

    private string Changed(GridLayoutGroup Grid, List<int> initLocal, List<string> textList, int current, int type, string text)
    {
        // The grid's local y minus 100, truncated, is compared against the row boundaries.
        var checky = (int)(Grid.GetComponent<RectTransform>().localPosition.y - 100);
        if (!checky.Equals(current))
        {
            // The loop skips the empty entries at both ends, so they are never selected.
            for (int i = 1; i < textList.Count - 1; i++)
            {
                // Row i is chosen when the offset lies between row i-1's and row i's offsets, each
                // shifted down by 40. With offset 60, row 1 needs -40 to 40 and fails, while row 2
                // needs 40 to 120 and matches.
                if (checky > initLocal[i - 1] - 40 && checky < initLocal[i] - 40)
                {
                    text = textList[i];
                }
            }
            if (type == 0)
            {
                _currentYearY = checky;
            }
            else if (type == 1)
            {
                _currentMonthY = checky;
            }
            else
            {
                _currentDayY = checky;
            }
        }
        return text;
    }
    private List<string> SetList(int beginNum, int endNum, List<string> list)
    {
        // The existing list is kept when its last real value, the one just before the trailing
        // empty entry, already equals endNum-1; the start value is not compared.
        if (list != null && list.Count != 0 && int.Parse(list[list.Count - 2]) == endNum - 1)
        {
            return list;
        }
        list = new List<string>();
        // Empty entries pad both ends of the column; for example, SetList(1, 13) gives 14 entries
        // with 1 to 12 between them.
        list.Add(string.Empty);
        for (int i = beginNum; i < endNum; i++)
        {
            list.Add(i.ToString());
        }
        list.Add(string.Empty);
        return list;
    }
    /// <summary>
    /// Sizes the grid to one cell plus spacing per entry, then clones the template once per entry
    /// as centered 40-point text and appends each row's offset to local.
    /// </summary>
    private void Initance(GridLayoutGroup Grid, List<string> datas, List<int> local)
    {
        if (_textPatten == null)
        {
            _textPatten.GetComponent<RectTransform>().SetParent(gameObject.GetComponent<RectTransform>());
            _textPatten.name = _textPatten.name.Replace("(Clone)", string.Empty);
            _textPatten.transform.localScale = Vector3.one;
            _textPatten.transform.localPosition = Vector3.zero;
            _textPatten.SetActive(false);
        }

        var parent = Grid.GetComponent<RectTransform>().rect;
        var tempInt = datas.Count;
        if (datas.Count % 1 != 0)
        {
            tempInt++;
        }
        Grid.GetComponent<RectTransform>().sizeDelta = new Vector2(parent.width, (Grid.cellSize.y+ Grid.spacing.y) * tempInt);
        for (int i = 0; i < datas.Count; i++)
        {
            var tempObj = Instantiate(_textPatten);
            tempObj.SetActive(true);
            tempObj.name = i.ToString();
            tempObj.AddComponent<LayoutElement>();
            tempObj.transform.SetParent(Grid.transform);
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = Vector3.zero;

            tempObj.GetComponent<Text>().text = datas[i].ToString();
            tempObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
            tempObj.GetComponent<Text>().fontSize = 40;
            tempObj.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Overflow;
            tempObj.GetComponent<Text>().fontStyle = FontStyle.Normal;

            // The clone's local position was just reset to zero, so the recorded offsets run 0,
            // 80, 160 and so on.
            var tempLocal = ((int)tempObj.transform.localPosition.y + (i * 80));
            local.Add(tempLocal);

        }

    }
}
