/*
 * Same permanent or one-shot callback set as the plain version, passing one argument; adding a
 * callback already held only updates its one-shot flag instead of throwing.
 */
using System.Collections.Generic;

public class PermTempAction<T>
{
    private Dictionary<System.Action<T>, bool> m_CallbackList = new Dictionary<System.Action<T>, bool>();

    public void Add( System.Action<T> callback, bool is_temp = false )
    {
        if ( m_CallbackList.ContainsKey( callback ) ) {
            m_CallbackList[callback] = is_temp;
        } else {
            m_CallbackList.Add( callback, is_temp );
        }
    }

    public void Remove( System.Action<T> callback )
    {
        m_CallbackList.Remove( callback );
    }

    public void Invoke( T t )
    {
        List<System.Action<T>> _delCbList = new List<System.Action<T>>();
        // If a callback throws, later callbacks are skipped and no one-shot callback is removed,
        // since removal happens after this loop.
        foreach ( var item in m_CallbackList )
        {
            if ( true == item.Value )
                _delCbList.Add( item.Key );

            item.Key( t );
        }

        foreach ( var item in _delCbList )
        {
            m_CallbackList.Remove( item );
        }
    }
}
