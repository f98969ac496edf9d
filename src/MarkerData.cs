/// <summary>
/// One minimap marker in a MarkerStorage. Nothing is drawn, so a marker holds nothing: only its
/// place in the storage, its id, counts.
/// </summary>
public class MarkerData
{
}
