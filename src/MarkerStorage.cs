/*
 * Serializable container for a list of MarkerData entries, starting empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MarkerStorage {

    public List<MarkerData> Data = new List<MarkerData>();
}
