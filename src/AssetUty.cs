using System;
using UnityEngine;

//! ファイルからAssetBundleを作る

public class AssetUty
{

    /////////////////////////////////////////////////////////////////////
    //
    //! ロード

    AFileSystemBase    m_FileSys;
   public AssetUty( AFileSystemBase f_FileSys )
    {
        m_FileSys = f_FileSys;
    }

    //! AssetBundle の読み出し
    //  この関数で AssetBundle を作成したら、UnityEngine.Object.Destroy でユーザが破棄して下さい。
    //  ソフト終了時は UnityEngine.Resources.UnloadUnusedAssets で解放します。
    public AssetBundle LoadAssetBundle( string f_strFileName )
    {
        NDebug.Assert( m_FileSys != null ,"LoadAssetBundle を呼び出す前に、ファイルシステムを登録して下さい。" );

        byte[]  l_bFile;

        using (AFileBase l_File = m_FileSys.FileOpen(f_strFileName))
        {
            l_bFile = l_File.ReadAll();
        }


        AssetBundle l_assetBundle = AssetBundle.LoadFromMemory(l_bFile);
        NDebug.Assert(l_assetBundle != null && l_assetBundle.mainAsset != null, "メモリからアセットが読み出せません。\n" + f_strFileName);
        
        return  l_assetBundle;
    }

    //! テキストの読み出し(ユニコード)
    //  この関数の戻り値を使用した場合は変えた瞬間から Dispose したと見なされます。
    public string   LoadAssetBundleToString( string f_strFileName )
    {
        //    ユニコード
        AssetBundle     l_assetBundle   = LoadAssetBundle( f_strFileName );
        // Expects the bundle's main asset to be a TextAsset. Its bytes are decoded as UTF-8.
        TextAsset l_text = l_assetBundle.mainAsset as TextAsset;
        String l_str   = NUty.ConvByteToString( NUty.ENCO.UTF8 ,l_text.bytes );
        // The text is copied out, so the bundle is released here; a held bundle cannot be loaded again.
        l_assetBundle.Unload( true );
        return l_str;
    }

}
