/*
 * Two-argument form of the same callback set; re-adding a held callback overwrites its flag, so it
 * can turn a one-shot callback permanent or back.
 */
using System.Collections.Generic;

public class PermTempAction<T1,T2>
{
    private Dictionary<System.Action<T1,T2>, bool> m_CallbackList = new Dictionary<System.Action<T1,T2>, bool>();

    public void Add( System.Action<T1,T2> callback, bool is_temp = false )
    {
        if ( m_CallbackList.ContainsKey( callback ) ) {
            m_CallbackList[callback] = is_temp;
        } else {
            m_CallbackList.Add( callback, is_temp );
        }
    }

    public void Remove( System.Action<T1, T2> callback )
    {
        m_CallbackList.Remove( callback );
    }

    public void Invoke( T1 t1, T2 t2 )
    {
        List<System.Action<T1,T2>> _delCbList = new List<System.Action<T1,T2>>();
        // A callback must not add a new callback to this same object while Invoke runs, as that
        // changes the dictionary mid-enumeration and throws.
        foreach ( var item in m_CallbackList )
        {
            if ( true == item.Value )
                _delCbList.Add( item.Key );

            item.Key( t1, t2 );
        }

        foreach ( var item in _delCbList )
        {
            m_CallbackList.Remove( item );
        }
    }
}
