/*
 * Builds a random floor of grid rooms from room prefabs loaded from Resources, then spawns the
 * rooms, the joints between them and the zone doors. Generation starts at the zone-0 room marked
 * as the starting point. AddNextRoom grows each zone room by room from open joints, AddNextZone
 * starts the next zone from a dead-end room, and AddFinalRoom attaches the stairs room; bonus and
 * shop rooms are added as that recursion unwinds. Placement failures throw
 * RoomSelectFailureException, which is caught at several levels to try another joint, roll state
 * back or restart, up to maxTry times. The connections and zoneConnections fields are changed
 * throughout generation and read afterwards by InstantiateRooms.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using System.Linq;
using JointStruct;
using PointNameSpace;
using RectangleNameSpace;

public class DungeonMaker : MonoBehaviour {
    public int floor = 0;
    /// <summary>
    /// Template rooms per zone, indexed by zone number and filled by Initialize; each attempt
    /// filters copies of these lists rather than consuming them.
    /// </summary>
    private List<List<RoomData>> originalRoomZones = new List<List<RoomData>>();
    /// <summary>
    /// Bonus room templates from the Bonus folder, tagged with zone index -1; AddNextZone offers
    /// them to the dead-end rooms of each finished zone.
    /// </summary>
    private List<RoomData> originlBonusRooms = new List<RoomData>();
    public int[] roomCountPerZones;
    /// <summary>
    /// Every link between two placed rooms, appended during generation and trimmed back by count on
    /// failure; InstantiateRooms uses it to open joints and spawn joint objects.
    /// </summary>
    List<RoomConnection> connections;
    public Dungeon currentDungeon;
    /// <summary>
    /// Number of full restarts MakeDungeonAtJoint allows for one first-room joint before that joint
    /// is given up.
    /// </summary>
    public int maxTry = 10;
    
    /// <summary>
    /// Joints where a new zone begins, in zone order: the entry into zone k+1 sits at index k, and
    /// that index becomes the ZoneDoor's zoneIndex.
    /// </summary>
    private List<JointMarkerData> zoneConnections = new List<JointMarkerData>();
    private bool roomIsMade = false;
    List<GameObject> instantiated = new List<GameObject>();
    /// <summary>
    /// Generation runs on the first Update after enabling, and the flag keeps it to once until
    /// OnDisable resets it.
    /// </summary>
    private void Update() {
        if (roomIsMade) return;
        MakeRoom();
    }
    public void MakeRoom() {
        // Set before generating, so an exception thrown by MakeDungeon does not cause a new
        // attempt every frame.
        roomIsMade = true;
        // Must run before MakeDungeon, because Initialize loads one zone folder per entry of
        // roomCountPerZones.
        GetRoomCounts();
        currentDungeon = new Dungeon();
        currentDungeon.rooms = MakeDungeon();
        currentDungeon.connections = connections;
        // Rooms are spawned only after connections is final, since each room's open joints are
        // derived from it.
        InstantiateRooms(currentDungeon.rooms);
    }
    /// <summary>
    /// Destroys everything spawned and clears the flag, so re-enabling the object builds a fresh
    /// floor on the next Update.
    /// </summary>
    private void OnDisable() {
        foreach(GameObject go in instantiated) {
            Destroy(go);
        }
        roomIsMade = false;
        instantiated.Clear();
    }
    private void GetRoomCounts() {
        // FloorNum wraps by maxFloor, e.g. FloorNum 7 with maxFloor 5 uses the layout at index 2.
        floor = FloorManager.instance.FloorNum % FloorManager.instance.maxFloor;
        List<int> roomCounts = FloorManager.instance.roomCountsForEachFloor[floor];
        roomCountPerZones = new int[roomCounts.Count];
        for (int i = 0; i < roomCounts.Count; i++) {
            roomCountPerZones[i] = roomCounts[i];
        }
        FloorManager.instance.dungeonMaker = this;
    }
    public class Dungeon {
        public List<List<RoomData>> rooms;
        public List<RoomConnection> connections;
    }
    /// <summary>
    /// Tries each joint of the starting room, in random order, as the only initial open joint; the
    /// first joint that yields a whole floor wins, otherwise the failure reaches MakeRoom.
    /// </summary>
    private List<List<RoomData>> MakeDungeon() {
        Initialize();
        RoomData firstRoom = FindFirstRoom(originalRoomZones[0]);

        List<JointMarkerData> usedMarker = new List<JointMarkerData>();
        List<JointMarkerData> firstRoomJoints = GetJoints(firstRoom)
            .OrderBy(j=>UnityEngine.Random.Range(0f,1f))
            .ToList();
        connections = new List<RoomConnection>();
        foreach (JointMarkerData connectingJoint in firstRoomJoints) {
            try {
                // usedMarker holds just this one joint, so growth begins from a single side of the
                // starting room.
                usedMarker.Add(connectingJoint);
                return MakeDungeonAtJoint(firstRoom, usedMarker);
            } catch (RoomSelectFailureException)
            {
                usedMarker.Clear();
                continue;
            }
        }
        throw new RoomSelectFailureException("All the firstRoom joints failed");
    }
    
    /// <summary>
    /// Each attempt rebuilds the state from scratch, so different random picks give a different
    /// floor per retry.
    /// </summary>
    private List<List<RoomData>> MakeDungeonAtJoint(RoomData firstRoom, List<JointMarkerData> joints) {
        int itr = 0;
        while (true) {
            if (++itr > maxTry) throw new RoomSelectFailureException("try count over maxTry");
            try {
                // Stairs and starting rooms are filtered out of the candidate pools because
                // FindFirstRoom and AddFinalRoom place them explicitly.
                DungeonState state = new DungeonState {
                    roomsOnFloor = new List<List<RoomData>>() { new List<RoomData> { firstRoom } }
                    ,
                    leftRooms = new List<List<RoomData>>( originalRoomZones
                        .Select(roomList => roomList.Where(room => !(room.hasStairs || room.hasStartingPoint))
                        .ToList()))
                    ,
                    openJoints = new List<JointMarkerData>(joints)
                };
                zoneConnections.Clear();
                return AddNextRoom(state, roomCountPerZones[0], 0);
            } catch (RoomSelectFailureException e ) { 
                // A failed attempt can leave connections from partly built zones, so they are
                // cleared before retrying.
                connections.Clear();
                Debug.LogWarning(e);
                continue;
            }
        }
    }
    private void InstantiateRooms(List<List<RoomData>> rooms) {
        for (int i = 0; i < rooms.Count; i++) {
            foreach (RoomData room in rooms[i]) {
                GameObject roomPrefab = Resources.Load<GameObject>(room.realRoomPath);
                // Grid coordinates are scaled by 4 to get the world position.
                GameObject currentInstantiate = Instantiate(roomPrefab, room.boundary.BottomLeft.ToVector2() * 4, Quaternion.identity);
                currentInstantiate.transform.SetParent(this.transform);
                var zoneEventObj = currentInstantiate.GetComponentInChildren<ZoneOpenEvent>();
                if (zoneEventObj) {
                    zoneEventObj.zoneIndex = i;
                }
                currentInstantiate.name += "/" + i;
                instantiated.Add(currentInstantiate);
                var rompConnects = connections.GetConnections(room);
                var roomComponent = currentInstantiate.GetComponent<RoomComponent>();
                roomComponent.roomData = room;
                
                // A prefab joint is opened only when one of this room's connections leaves in the
                // direction computed from that joint's local position.
                for (int j = 0; j < roomComponent.jointOnRoom.Count; j++) {
                    var relativePos = roomComponent.jointOnRoom[j].transform.localPosition;
                    var dirc = JointMarker.GetDirectionFromRealPosition(relativePos,room.roomWidth,room.roomHeight);
                    if (rompConnects.Select(connection => connection.GetDirection(room)).Any(openDirc => openDirc == dirc)) {
                        roomComponent.OpenJoint(j);
                    }
                }
            }
        }
        foreach(RoomConnection connect in connections) {
            // A connection lying one cell outward from a recorded zone-entry joint is a zone
            // boundary; -1 means an ordinary room-to-room link.
            int index = zoneConnections.FindIndex(joint => joint.locationOnDungeon + joint.Translation == connect.position);
            Quaternion dir = Quaternion.identity;
            // Vertical connections get the joint prefab rotated 90 degrees about z.
            if (!connect.IsHorizontal)
                dir = Quaternion.Euler(0, 0, 90);
            GameObject jointPrefab = Resources.Load<GameObject>("Rooms/" + FloorManager.instance.currentFloorName + "/Joint");
            GameObject instObj = Instantiate(jointPrefab, connect.position.ToVector2() * 4, dir);
            instantiated.Add(instObj);
            if (index!=-1) {
                GameObject zonePrefab = Resources.Load<GameObject>("Rooms/"+ FloorManager.instance.currentFloorName + "/zone_door");
                GameObject zoneobj = Instantiate(zonePrefab, connect.position.ToVector2() * 4, dir);
                zoneobj.transform.SetParent(this.transform);
                zoneobj.GetComponent<ZoneDoor>().zoneIndex = index;
                instantiated.Add(zoneobj);
            }
        }
    }
    private void Initialize() {
        // load from Resource and setup the original room lists
        originalRoomZones.Clear();
        originlBonusRooms.Clear();
        for (int zone = 0; zone < roomCountPerZones.Length; zone++) {
            // Zone folders are numbered from 1, so zone 0 loads Rooms/<floor>/1.
            string path = "Rooms/" + FloorManager.instance.currentFloorName + "/" + (zone+1).ToString(); 
            UnityEngine.Object[] roomZone = Resources.LoadAll(path);
            originalRoomZones.Add(GetRoomZoneList(roomZone, path, zone));
        }
        string pathBonus = "Rooms/" + FloorManager.instance.currentFloorName + "/Bonus";
        UnityEngine.Object[] bonusRoom = Resources.LoadAll(pathBonus);
        originlBonusRooms = GetRoomZoneList(bonusRoom, pathBonus,-1);
    }
    /// <summary>
    /// Turns loaded prefabs into RoomData, copying each prefab's joint markers and recording its
    /// Resources path for later instantiation and its zone index.
    /// </summary>
    List<RoomData> GetRoomZoneList(UnityEngine.Object[] originals,string path,int zoneIndex) {
        List<RoomData> rooms = new List<RoomData>();
        foreach (UnityEngine.Object m in originals) {
            
            GameObject roomPrefab = m as GameObject;
            var roomComponent = roomPrefab.GetComponent<RoomComponent>();
            var roomData = roomComponent.roomData;
            var markdatas = new List<JointMarkerData>();
            foreach (JointMarker joint in roomComponent.jointOnRoom) {
                markdatas.Add(joint.GetData());
            }
            roomData.markerDatas = markdatas;
            roomData.realRoomPath = path + "/" + roomPrefab.name;
            roomData.zoneIndex = zoneIndex;
            rooms.Add(roomData);
        }

        return rooms;
    }
    private RoomData FindFirstRoom(List<RoomData> roomPool) {
        // First throws if zone 0 has no starting room; the room is anchored at the origin, e.g. a
        // 10x8 room spans (0,0) to (9,7) inclusive.
        RoomData firstRoom = roomPool.First(room => room.hasStartingPoint);
        firstRoom.boundary = new Rectangle(new Point(0, 0), new Point(firstRoom.roomWidth - 1, firstRoom.roomHeight - 1));
        return firstRoom;
    }
    /// <summary>
    /// Starts the zone after the given one from an open joint of a dead-end room in that zone, or
    /// attaches the final room once every zone is built.
    /// </summary>
    private List<List<RoomData>> AddNextZone(DungeonState state, int zone) {
        ++zone;
        if (zone == roomCountPerZones.Length) {
            return AddFinalRoom(state.roomsOnFloor, state.openJoints);
        }
        
        // A lazy query, re-evaluated on each enumeration so it reflects current connections and
        // open joints: joints of previous-zone rooms with exactly one connection that are still
        // open.
        IEnumerable<JointMarkerData> availableJointsOfZone = state.roomsOnFloor[zone - 1]
            .Where(room => connections.GetConnectedNumber(room) == 1)
            .SelectMany(room => GetJoints(room))
            .Where(joint => state.openJoints.Any(open => open.jointMarker == joint.jointMarker));
        
        List<JointMarkerData> jointsRandomd = availableJointsOfZone
            .OrderBy(j=>UnityEngine.Random.Range(0f,1f))
            .ToList();
        for (int i = 0; i < jointsRandomd.Count; ++i) {
            // a failed attempt leaves the zones, rooms, joints and connections as they were before it
            int zoneCount = state.roomsOnFloor.Count, roomCount = state.roomsOnFloor[zone - 1].Count, connectionCount = connections.Count, zoneConnectionCount = zoneConnections.Count;
            List<List<RoomData>> leftRooms = state.leftRooms.Select(rooms => rooms.ToList()).ToList();
            List<JointMarkerData> openJoints = state.openJoints.ToList();
            try {
                List<JointMarkerData> usedMarker = new List<JointMarkerData>();
                usedMarker.Add(jointsRandomd[i]);

                // Recorded before building so deeper zones get later indices; the catch trims it
                // back to its earlier length.
                zoneConnections.Add(jointsRandomd[i]);
                state.roomsOnFloor.Add(new List<RoomData>());
                // The new zone grows only from the chosen joint while roomsOnFloor and leftRooms
                // are shared; this call recurses through all later zones and the final room before
                // it returns.
                List<List<RoomData>> roomsInZone = AddNextRoom(new DungeonState() {
                    roomsOnFloor = state.roomsOnFloor,
                    leftRooms = state.leftRooms,
                    openJoints = new List<JointMarkerData>(usedMarker)
                }, roomCountPerZones[zone], zone);
                state.openJoints.Remove(jointsRandomd[i]);
                // Bonus rooms fill the previous zone's remaining dead-end joints, so bonus rooms
                // are added from the last zone backwards as the recursion unwinds.
                List<List<RoomData>> zoneAdded = AddBonusRoom(
                    roomsInZone
                    , availableJointsOfZone
                    , originlBonusRooms
                    , zone - 1);
                // Enumerating the lazy query again: any previous-zone dead end that still has an
                // open joint after the bonus rooms makes this whole attempt roll back.
                if (availableJointsOfZone.Any()) {
                    throw new RoomSelectFailureException("BonusRoom creation failed");
                }
                // AddNextRoom never picks shop rooms, so they stay in leftRooms and are attached
                // here to open joints of the previous zone.
                if (state.leftRooms[zone-1].Any(room=>room.hasShop)) {
                    var shopRoom = state.leftRooms[zone-1].Where(room=>room.hasShop);
                    return AddBonusRoom(zoneAdded,state.openJoints,shopRoom,zone-1);
                }
                return zoneAdded;
            } catch (RoomSelectFailureException) {
                zoneConnections.RemoveRange(zoneConnectionCount, zoneConnections.Count - zoneConnectionCount);
                state.roomsOnFloor.RemoveRange(zoneCount, state.roomsOnFloor.Count - zoneCount);
                state.roomsOnFloor[zone - 1].RemoveRange(roomCount, state.roomsOnFloor[zone - 1].Count - roomCount);
                connections.RemoveRange(connectionCount, connections.Count - connectionCount);
                // Cleared and refilled in place rather than reassigned, because the caller's state
                // holds these same list objects.
                state.leftRooms.Clear();
                state.leftRooms.AddRange(leftRooms);
                state.openJoints.Clear();
                state.openJoints.AddRange(openJoints);
                continue;
            }
        }
        throw new RoomSelectFailureException("No endJoint available");
    }
    /// <summary>
    /// Places roomCount rooms in the zone one per call; once a room is placed, the recursive call
    /// is outside any try, so a later failure goes to the caller instead of trying another joint
    /// here.
    /// </summary>
    private List<List<RoomData>> AddNextRoom(DungeonState state, int roomCount, int zone ) {
        //base case : make zone's endJoint
        if (roomCount == 0) return AddNextZone(state, zone);
        List<JointMarkerData> openJointsRandom = state.openJoints
            .OrderBy(j=>UnityEngine.Random.Range(0f,1f))
            .ToList();
        foreach (JointMarkerData selectedJoint in openJointsRandom) {
            bool anyMatchingRoomLeft =
                state.leftRooms[zone].Any(room => HasMatchingJoint(room, selectedJoint));
            if (!anyMatchingRoomLeft) {
                //selectedJoint와 호응이 되는 방이 하나도 없다면 계속 진행
                continue;                                                                                 
            }
            // A new list, so FindRoom can drop rejected candidates without touching
            // state.leftRooms.
            List<RoomData> matchingRoomsLeft = state.leftRooms[zone]
                .Where(room=>HasMatchingJoint(room,selectedJoint) && !room.hasShop )
                .ToList();
            RoomData roomFound;
            try {
                roomFound = FindRoom(state.roomsOnFloor.SelectMany(list => list),
                    matchingRoomsLeft, selectedJoint);
            } catch (RoomSelectFailureException) {
                continue;
            }
            // Removed by id so the same template cannot be placed twice on this floor.
            state.leftRooms[zone].RemoveAll(room=>room.id==roomFound.id);
            int removedOpenJointCount = state.openJoints.RemoveAll(joint => joint.locationOnDungeon == selectedJoint.locationOnDungeon);
            if(removedOpenJointCount!=1) Debug.LogWarning("Removed OpenJoint count is not 1");
            List<JointMarkerData> roomJoints = GetJoints(roomFound);
            // The new room's joint facing the selected one is dropped from its markers, so it
            // never becomes an open joint again.
            removedOpenJointCount = roomJoints.RemoveAll(joint => joint.CompareReverseDirection(selectedJoint));
            if(removedOpenJointCount!=1) Debug.LogWarning("Removed newjoint count is not 1");
            roomFound.markerDatas = roomJoints;
            // Only unconnected joints marked wayOut become growth points.
            state.openJoints.AddRange(roomJoints.Where(joint => !joint.isConnected && joint.wayOut));
            state.roomsOnFloor[zone].Add(roomFound);
            // Searched across all zones, since the selected joint may belong to a room of an
            // earlier zone.
            RoomData belongingRoom = state.roomsOnFloor.SelectMany(list => list).GetRoomWithJoint(selectedJoint);
            Point connectionPoint = selectedJoint.locationOnDungeon + selectedJoint.Translation;
            connections.Add(new RoomConnection(belongingRoom, roomFound, connectionPoint));
            roomCount--;
            return AddNextRoom(state, roomCount, zone); // recursive call
        }
        
        throw new RoomSelectFailureException("no openJoints left");
    }
    /// <summary>
    /// Each recursion drops either the placed template (by id) or the tried joint (by location), so
    /// it ends once either sequence is empty.
    /// </summary>
    private List<List<RoomData>> AddBonusRoom(
        List<List<RoomData>> roomsOnFloor,
        IEnumerable<JointMarkerData> openJoint,
        IEnumerable<RoomData> originals,
        int zone
        ) {
        if (!openJoint.Any() || !originals.Any()) return roomsOnFloor; 
        var targetMarker = openJoint.OrderBy(r=>UnityEngine.Random.Range(0f,1f)).FirstOrDefault();
        var suspects = originals
            .Where(r => HasMatchingJoint(r, targetMarker))
            .OrderBy(r=>UnityEngine.Random.Range(0f,1f))
            .ToList();
        for (int i = 0; i < suspects.Count; ++i) {
            RoomData checkRoom = suspects[i];
            // checkRoom receives the translation set by ValidateRoom before it is added and
            // connected.
            if (ValidateRoom(ref checkRoom, targetMarker, roomsOnFloor.SelectMany(r => r))) {
                roomsOnFloor[zone].Add(checkRoom);
                connections.Add(new RoomConnection(
                    roomsOnFloor.SelectMany(list => list).GetRoomWithJoint(targetMarker), 
                    checkRoom,
                    (targetMarker.locationOnDungeon + targetMarker.Translation)
                ));
                return AddBonusRoom(
                    roomsOnFloor,
                    openJoint,
                    originals.Where(room => room.id != suspects[i].id),
                    zone
                );
            }
        }
        return AddBonusRoom(
            roomsOnFloor,
            openJoint.Where(joint => joint.locationOnDungeon != targetMarker.locationOnDungeon),
            originals,
            zone
        );
    }

    /// <summary>
    /// Attaches the stairs room to a still-open joint of a last-zone dead end, trying joints in
    /// random order; if none fits, the failure reaches AddNextZone or MakeDungeonAtJoint.
    /// </summary>
    private List<List<RoomData>> AddFinalRoom(List<List<RoomData>> roomsOnFloor, List<JointMarkerData> openJoints) {
        List<JointMarkerData> openJointsThisRoom =
            roomsOnFloor.Last().Where(room => connections.GetConnectedNumber(room) == 1)
                .SelectMany(room => GetJoints(room))
                .Where(joint => openJoints.Any(open => open.jointMarker == joint.jointMarker))
                .OrderBy(j=>UnityEngine.Random.Range(0f,1f))
                .ToList();
        
        // First throws if the last zone's templates contain no stairs room.
        RoomData finalRoomSelected = 
            originalRoomZones
                .Last()
                .First(room=>room.hasStairs);

        foreach (JointMarkerData selected in openJointsThisRoom) {
            if (!HasMatchingJoint(finalRoomSelected, selected) || !ValidateRoom(ref finalRoomSelected, selected, roomsOnFloor.SelectMany(list => list)))continue;
            connections.Add(new RoomConnection(
                roomsOnFloor.Last().GetRoomWithJoint(selected), 
                finalRoomSelected,
                (selected.locationOnDungeon + selected.Translation)
            ));
            
            roomsOnFloor.Last().Add(finalRoomSelected);
            return roomsOnFloor;
        }
        throw new RoomSelectFailureException("Failed to attatch Final room");
    }

    private T SelectRandom<T>(List<T> list) {
        // Integer Range excludes the upper bound, so the index is 0..Count-1; FindRoom keeps empty
        // lists away from here.
        int index = UnityEngine.Random.Range(0, list.Count);
        return list[index];
    }

    /// <summary>
    /// Picks random candidates until one fits without overlap, removing each tried one from
    /// leftRooms; throws when none are left.
    /// </summary>
    private RoomData FindRoom(IEnumerable<RoomData> roomsOnFloor, List<RoomData> leftRooms, JointMarkerData targetJoint) {
        if (leftRooms.Count == 0) {
            throw new RoomSelectFailureException("no room left");
        }
        
        RoomData roomSelected = SelectRandom(leftRooms);
        leftRooms.Remove(roomSelected); // room found now only available in here.
        if (!ValidateRoom(ref roomSelected, targetJoint, roomsOnFloor)) {
            return FindRoom(roomsOnFloor, leftRooms,targetJoint); // recursive call			
        }
        
        return roomSelected;
    }
    
    private bool ValidateRoom(ref RoomData roomSelected, JointMarkerData targetJoint, IEnumerable<RoomData> roomsOnFloor) {
        // First throws when no marker matches, so callers check HasMatchingJoint first.
        JointMarkerData corroboratingJoint = roomSelected.markerDatas
            .First(mark => mark.CompareReverseDirection(targetJoint) && mark.wayIn);
        
        // Chosen so translation plus the matching joint's room position equals the target location
        // plus twice Translation, one cell beyond the connection point; e.g. target (5,3),
        // Translation (1,0), room joint (0,2) gives (7,1), putting that joint at (7,3).
        Point translationByJoint = (targetJoint.locationOnDungeon - corroboratingJoint.locationOnRoom) + targetJoint.Translation + targetJoint.Translation;
        roomSelected.translation = translationByJoint;
        
        // Any intersection with the boundary of a room already placed rejects the spot.
        foreach (RoomData room in roomsOnFloor) {
            if (room.boundary.Intersects(roomSelected.boundary)) {
                return false;
            }
        }

        return true;
    }
    
    
    private bool HasMatchingJoint(RoomData room, JointMarkerData joint) {
        // A match needs a marker facing the opposite direction that also allows entry.
        return room.markerDatas.Any(mark => mark.CompareReverseDirection(joint) && mark.wayIn);
    }
    
    private List<JointMarkerData> GetJoints(RoomData room) {
        // this function returns a list of jointMarkerData with relative location of marker position to the bottomLeft of Boundary.
        var newDatas = new List<JointMarkerData>();
        foreach(JointMarkerData joint in room.markerDatas) {
            JointMarkerData tempJoint = joint;
            // E.g. bottom-left (12,4) and room position (0,3) give a dungeon location of (12,7).
            tempJoint.locationOnDungeon = room.boundary.BottomLeft + tempJoint.locationOnRoom;
            newDatas.Add(tempJoint);
        }
        return newDatas;
    }

    /// <summary>
    /// Lists shared by reference across the recursion: placed rooms per zone, unused templates per
    /// zone and joints still available for growth.
    /// </summary>
    private class DungeonState {
        public List<List<RoomData>> roomsOnFloor;
        public List<List<RoomData>> leftRooms;
        public List<JointMarkerData> openJoints;
    }
    
    
    /// <summary>
    /// Signals that a room could not be placed; callers catch it to backtrack or retry.
    /// </summary>
    [Serializable]
    public class RoomSelectFailureException : Exception
    {
        public RoomSelectFailureException() { }
        public RoomSelectFailureException(string message) : base(message) { }
        public RoomSelectFailureException(string message, Exception inner) : base(message, inner) { }
        protected RoomSelectFailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }

    }
}
