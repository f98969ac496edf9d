using UnityEngine;

/// <summary>
/// A button that may pass itself to Screen_Manager.ProcessClick as the source of a click.
/// </summary>
public class StringButton : MonoBehaviour
{
}
