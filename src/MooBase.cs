/*
 * Base class for menu components, with empty virtual hooks for the parent menu popping up and
 * down.
 */
using UnityEngine;

public class MooBase : MonoBehaviour {

    public virtual void parentPoppingUp()
    {

    }

    public virtual void parentPoppingDown()
    {

    }

    public virtual void parentPoppedUp()
    {

    }

    public virtual void parentPoppedDown()
    {

    }
}
