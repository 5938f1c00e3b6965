/*
 * Static store of help pages read from help_category_list.csv. Each data row becomes one entry,
 * entries are grouped by category in DataDic, and each category gets a flag in forFirstOpenInfo.
 * The static constructor runs Load on first use, and Load can run again to reread the file. A
 * reload clears the list and the dictionary but keeps existing flags. GetDataList returns a
 * category's entries filtered by device model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ixtador;
using UnityEngine;

public sealed class HelpWindowData
{
    private static readonly string CSV_FILE_NAME = "help_category_list.csv";
    private static List<HelpWindowData> m_dataList = new List<HelpWindowData>();
    private static Dictionary< string , List<HelpWindowData>> m_dataDic = new Dictionary<string, List<HelpWindowData>>();
    /// <summary>
    /// Load never clears this dictionary, unlike the other two collections, so flags survive a
    /// reload.
    /// </summary>
    private static Dictionary<string, bool> m_ForFirstOpenInfo = new Dictionary<string, bool>();

    public static List<HelpWindowData> DataList
    {
        get { return m_dataList; }
    }

    public static Dictionary<string, List<HelpWindowData>> DataDic
    {
        get { return m_dataDic; }
    }

    static HelpWindowData()
    {
        HelpWindowData.Load();
    }

    public int Id { get; private set; }
    public string Category { get; private set; }
    public int PageNum { get; private set; }
    public string ImageName { get; private set; }
    public List<string> ModelList { get; private set; }

    //static function
    public static List<HelpWindowData> GetDataList(string key)
    {
        //端末の属性を取得
        string model = string.Empty;
         // The model is fixed to this value, and every filter below compares against it.
         model = "android";

        //端末の属性と、取得対象のモデルのリストの中身を結びつけて、一つも結びつくものがなかったら除外する
        if (DataDic.ContainsKey(key))
        {
            // An entry is kept when its model list is empty or contains the model. For example, []
            // and ["android","ios"] are kept and ["ios"] is dropped. An unknown key returns a new
            // empty list.
            return DataDic[key]
                .Where( data => data.ModelList.Count == 0 || data.ModelList.Any( name => name == model) )
                .ToList();
        }
        else
        {
            return new List<HelpWindowData>();
        }
    }

    public static Dictionary<string , bool> forFirstOpenInfo
    {
        get { return m_ForFirstOpenInfo; }
    }

    public static void Load()
    {
        //クラスのリストを初期化
        if (HelpWindowData.m_dataList == null)
        {
            HelpWindowData.m_dataList = new List<HelpWindowData>();
        }
        HelpWindowData.m_dataList.Clear();

        using (AFileBase aFileBase = GameUty.FileSystem.FileOpen(CSV_FILE_NAME))
        {
            using (CsvReader csvReader = new CsvReader())
            {
                //失敗したらエラー
                bool isOpen = csvReader.Open(aFileBase);
                NDebug.Assert(isOpen, CSV_FILE_NAME + "\nopen failed.");
                //0行目はタイトル行なので飛ばす
                for (int row = 1; row < csvReader.max_cell_y; row++)
                {
                    // Rows with an empty first cell are skipped. Columns are Id, Category,
                    // PageNum, ImageName, then model names.
                    if (csvReader.IsCellToExistData(0, row))
                    {
                        int column = 0;
                        HelpWindowData data = new HelpWindowData();
                        // GetCellAsInteger parses with int.Parse, so a non-numeric Id or PageNum
                        // throws.
                        data.Id = csvReader.GetCellAsInteger(column++, row);
                        data.Category = csvReader.GetCellAsString(column++, row);
                        data.PageNum = csvReader.GetCellAsInteger(column++, row);
                        data.ImageName = csvReader.GetCellAsString(column++, row);

                        //モデル名で仕分けできるようにする為の処理
                        string modelStr = csvReader.GetCellAsString(column++, row);
                        // Half-width and full-width spaces are removed before splitting on '|'.
                        // For example, " android | ios" gives ["android","ios"], and an empty cell
                        // gives an empty list, which matches every model.
                        modelStr = modelStr.Replace(" ", string.Empty);
                        modelStr = modelStr.Replace("　", string.Empty);
                        string[] splitedStr = modelStr.Split('|');
                        //取得できる文字は一つの場合もあるので、一つしかとれない場合は一つで処理したほうがいい
                        data.ModelList = new List<string>();
                        foreach(string str in splitedStr)
                        {
                            if (string.IsNullOrEmpty(str))
                                continue;

                            data.ModelList.Add(str);
                        }

                        HelpWindowData.m_dataList.Add(data);
                    }
                }
            }
        }

        // Rebuilt from the list in row order, so each category's pages keep their CSV order.
        m_dataDic.Clear();
        foreach (HelpWindowData data in DataList)
        {
            if (!m_dataDic.ContainsKey(data.Category))
            {
                m_dataDic.Add(data.Category, new List<HelpWindowData>());
            }
            m_dataDic[data.Category].Add(data);

            if (!m_ForFirstOpenInfo.ContainsKey(data.Category))
            {
                //値の二重追加はする気が無い。出来ないように初期化段階で行う
                m_ForFirstOpenInfo.Add(data.Category, false);
            }
        }
    }


}
