/*
 * Floor number with a list of room counts, one per zone.
 */
using System.Collections.Generic;

public struct FloorData
{
    public int floorNumber;
    public List<int> roomCountPerZone;
}
