/*
 * Stores a list of file entries (name, version, CRC, size) as JSON through Unity's JsonUtility,
 * and finds which entries in a newer list are new or changed compared with an older one. Read
 * loads a file's text and parses it into an instance, and Write serializes the current instance
 * with indentation. The path-based GetDifferenceDataList reads both files with Read and passes the
 * results to the instance-based overload, which matches entries by file name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ファイルパス格納リストのシリアライザとして機能するクラス
/// </summary>
public class FilePathListSerializer : ISerializationCallbackReceiver
{
    /// <summary>
    /// One entry in the list. Its private fields carry SerializeField, so JsonUtility writes them
    /// under their m_ names, not the property names.
    /// </summary>
    [Serializable]
    public class Data
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        [SerializeField]
        private string m_FileName;

        /// <summary>
        /// バージョン
        /// </summary>
        [SerializeField]
        private int m_Version;

        /// <summary>
        /// CRC
        /// </summary>
        [SerializeField]
        private ulong m_CRC;

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        [SerializeField]
        private long m_FileSize;

        /// <summary>
        /// Assigns through the property setters, which store straight into the serialized fields.
        /// </summary>
        public Data(string strFileName, int version, ulong crc, long fileSize)
        {
            this.strFileName = strFileName;
            this.version = version;
            this.crc = crc;
            this.fileSize = fileSize;
        }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string strFileName
        {
            get
            {
                return m_FileName;
            }

            set
            {
                m_FileName = value;
            }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public int version
        {
            get
            {
                return m_Version;
            }

            set
            {
                m_Version = value;
            }
        }

        /// <summary>
        /// CRC
        /// </summary>
        public ulong crc
        {
            get
            {
                return m_CRC;
            }

            set
            {
                m_CRC = value;
            }
        }

        public long fileSize
        {
            get
            {
                return m_FileSize;
            }

            set
            {
                m_FileSize = value;
            }
        }
    }

    /// <summary>
    /// ファイル名格納リスト
    /// </summary>
    [SerializeField]
    private List<Data> m_DataList = null;

    /// <summary>
    /// Starts null on a new instance, and GetDifferenceDataList reads Count from it without
    /// checking for null.
    /// </summary>
    public List<Data> dataList
    {
        get
        {
            return m_DataList;
        }

        set
        {
            m_DataList = value;
        }
    }

    /// <summary>
    /// シリアル化前処理
    /// </summary>
    public void OnBeforeSerialize()
    {
        ///無し
    }

    /// <summary>
    /// シリアル化後処理
    /// </summary>
    public void OnAfterDeserialize()
    {
        //無し
    }

    /// <summary>
    /// リソース記載ファイル(Jsonファイル)読み込み
    /// </summary>
    /// <param name="fullPath">リソース記載ファイルパス</param>
    /// <returns>読み込みにより生成されたインスタンス</returns>
    public static FilePathListSerializer Read(string fullPath)
    {
        string jsonText = string.Empty;

        // A read failure is only logged. Parsing still runs afterwards on whatever text was kept.
        try
        {
            jsonText = File.ReadAllText(fullPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
        
        FilePathListSerializer serializer = null;
        
        try
        {
            // If parsing throws, the error is logged and serializer stays null, so the caller sees
            // a failure only as a null return.
            serializer = JsonUtility.FromJson<FilePathListSerializer>(jsonText);
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat(".jsonファイルの変換に失敗しました\n{0}", e);
        }

        return serializer;
    }

    /// <summary>
    /// リソース記載ファイル(Jsonファイル)書き出し
    /// </summary>
    /// <param name="fullName">リソース記載ファイル名(フルパスで無くとも良いがフルパス推奨)</param>
    /// <returns>書き出しの成否</returns>
    public bool Write(string fullName)
    {
        // The second argument turns on indented output.
        string json = JsonUtility.ToJson(this,true);

        try
        {
            File.WriteAllText(fullName, json);
        }
        catch(Exception e)
        {
            Debug.LogError(e);

            // Any exception from writing, such as a bad path or a denied access, is logged and
            // reported as false.
            return false;
        }

        return true;
    }

    /// <summary>
    /// If either file fails to load, Read returns null and the overload below throws
    /// ArgumentNullException.
    /// </summary>
    public static void GetDifferenceDataList(string fullPathOldData, string fullPathCorrectData, out List<Data> dataList)
    {
        FilePathListSerializer oldData = null;
        FilePathListSerializer correctData = null;

        oldData = Read(fullPathOldData);
        correctData = Read(fullPathCorrectData);

        GetDifferenceDataList(oldData,correctData,out dataList);
    }

    public static void GetDifferenceDataList(FilePathListSerializer oldData, FilePathListSerializer correctData, out List<Data> dataList)
    {
        dataList = new List<Data>();

        if(oldData == null)
        {
            throw new System.ArgumentNullException("引数[src]にnullが指定されました");
        }

        if(correctData == null)
        {
            throw new System.ArgumentNullException("引数[correctData]にnullが指定されました");
        }

        // Walks only the correct list, so entries that exist only in the old list are never
        // reported. For example, old {a:1, b:2} and correct {a:1, b:3, c:4} yield b and c.
        for(int i = 0;i < correctData.dataList.Count;i++)
        {
            FilePathListSerializer.Data dataSrc = correctData.dataList[i];

            bool bDiff = false;

            // Linear search for the first entry with the same name. If the old list has duplicate
            // names, only the first one is compared.
            Data dataCmp = oldData.dataList.Find((d) =>
            {
                return d.strFileName == dataSrc.strFileName;
            });

            if(dataCmp == null)
            {
                bDiff = true;
            }
            else if(dataCmp.crc != dataSrc.crc)
            {
                bDiff = true;
            }

            if(!bDiff)
            {
                continue;
            }

            // Adds the entry object from correctData itself, so the result shares those instances.
            dataList.Add(dataSrc);
        }
    }
}
