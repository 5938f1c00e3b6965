/*
 * Loads a CSV file into rows of string cells and reads cells by column and row. Open decodes the
 * whole file as UTF-8, splits each line on commas that are outside double quotes, and stops at the
 * first empty line. The Get methods then index the stored rows and return an empty string for an
 * out-of-range cell, which the typed getters pass on to Parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;


namespace ixtador
{
    public class CsvReader : IDisposable
    {
        private List<List<string>> m_CellDataList = new List<List<string>>();

        public int max_cell_x
        {
            // Widest row; 0 when nothing has been loaded.
            get { return m_CellDataList.Count == 0 ? 0 : m_CellDataList.Max(line => line.Count); }
        }

        public int max_cell_y
        {
            get { return m_CellDataList.Count; }
        }


        /// <summary>
        /// Commas inside quotes stay in the cell, and quote characters are kept. For example,
        /// "a,b",c splits into "a,b" with its quotes, and c.
        /// </summary>
        private string[] SplitIgnoreDoubleQuotation( string str , char split )
        {
            List<string> stringCollection = new List<string>();
            string temporaryStr = string.Empty;
            bool isInsideQuotation = false;
            foreach ( char ch in str )
            {
                if ( ch == '"' )
                {
                    isInsideQuotation = !isInsideQuotation;
                }

                if ( ch == split )
                {
                    if ( !isInsideQuotation )
                    {
                        stringCollection.Add( temporaryStr );
                        temporaryStr = string.Empty;
                    }
                    else
                    {
                        temporaryStr += ch;
                    }
                }
                else
                {
                    temporaryStr += ch;
                }
            }
            // Adds the final field, so k unquoted commas always give k+1 cells, and a trailing
            // comma gives a trailing empty cell.
            stringCollection.Add( temporaryStr );
            return stringCollection.ToArray();
        }

        public bool Open( AFileBase file )
        {
            if ( !file.IsValid() )
            {
                return false;
            }

            byte[] bytes = new byte[ file.GetSize() ];
            file.Read( ref bytes , file.GetSize() );

            using ( StreamReader reader = new StreamReader( new MemoryStream( bytes ) , Encoding.UTF8 ) )
            {
                int line = 0;
                while ( !reader.EndOfStream )
                {
                    // The row is added before the empty-line check. Stopping at an empty line
                    // therefore leaves one empty row at the end, and max_cell_y counts it.
                    m_CellDataList.Add( new List<string>() );
                    string lineStr = reader.ReadLine();
                    if ( string.IsNullOrEmpty( lineStr ) ) break;

                    m_CellDataList[ line ] = SplitIgnoreDoubleQuotation( lineStr , ',' ).ToList();
                    line++;
                }
            }

            return true;
        }

        //overload
        public bool Open( string file_name )
        {
            // Appends .csv only when the name does not contain it anywhere.
            if ( !file_name.Contains( ".csv" ) )
            {
                file_name += ".csv";
            }

            AFileBase file = GameUty.FileSystem.FileOpen( file_name );
            return Open( file );
        }

        //指定したセルの値を返す。型変換は各自でやってください。
        public string GetCellAsString( int cell_x , int cell_y )
        {
            // Checked against that row's own length, so short rows simply yield empty strings.
            if ( cell_y < 0 ||
                cell_x < 0 ||
                cell_y >= max_cell_y ||
                cell_x >= m_CellDataList[ cell_y ].Count )
            {
                Debug.LogFormat( "範囲外の数値が指定されました。渡された数値:{0},範囲:{1}～{2}" , cell_x , 0 , max_cell_x - 1 );
                Debug.LogFormat( "範囲外の数値が指定されました。渡された数値:{0},範囲:{1}～{2}" , cell_y , 0 , max_cell_y - 1 );
                return string.Empty;
            }

            return ( m_CellDataList[ cell_y ][ cell_x ] );
        }

        public int GetCellAsInteger( int cell_x , int cell_y )
        {
            // An empty or out-of-range cell becomes "", which int.Parse rejects with a
            // FormatException. The bool and float getters below behave the same way.
            return int.Parse( GetCellAsString( cell_x , cell_y ) );
        }

        public bool GetCellBool( int cell_x , int cell_y )
        {
            return bool.Parse( GetCellAsString( cell_x , cell_y ) );
        }

        public float GetCellAsReal( int cell_x , int cell_y )
        {
            // float.Parse follows the current culture's decimal separator.
            return float.Parse( GetCellAsString( cell_x , cell_y ) );
        }

        public Vector3 GetCellAsVector3( int cell_x , int cell_y , char separate = ',' )
        {
            return EvretecUtility.Vec3Parse( GetCellAsString( cell_x , cell_y ) , separate );
        }

        public bool IsCellToExistData( int cell_x , int cell_y )
        {
            return !string.IsNullOrEmpty( GetCellAsString( cell_x , cell_y ) );
        }

        public void Dispose()
        {
            // The reader holds only managed lists, and this call just suppresses finalization.
            System.GC.SuppressFinalize( this );
        }
    }

}
