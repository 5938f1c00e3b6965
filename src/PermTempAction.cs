/*
 * Holds callbacks flagged as permanent or one-shot; Invoke calls all of them and then drops the
 * one-shot ones. Add throws on a callback already held.
 */
using System.Collections.Generic;

public class PermTempAction
{
    private Dictionary<System.Action, bool> m_CallbackList = new Dictionary<System.Action, bool>();

    public void Add( System.Action callback, bool is_temp = false )
    {
        m_CallbackList.Add( callback, is_temp );
    }

    public void Remove( System.Action callback )
    {
        m_CallbackList.Remove( callback );
    }

    public void Invoke()
    {
        List<System.Action> _delCbList = new List<System.Action>();
        foreach ( var item in m_CallbackList )
        {
            if ( true == item.Value )
                _delCbList.Add( item.Key );

            item.Key();
        }

        // Removal waits until after the loop because changing the dictionary while enumerating it
        // throws.
        foreach ( var item in _delCbList )
        {
            m_CallbackList.Remove( item );
        }
    }
}
