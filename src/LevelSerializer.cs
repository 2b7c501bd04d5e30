/*
 * Converts a level between the live scene and a JSON object holding a room preset, a game-object
 * array, rope generators and an inventory. SaveAll numbers the saved objects with sequential save
 * ids and writes each one's prefab id, transform, marker and component data; rope generators and
 * attachments refer to objects only through those ids. CreateAll reverses this: it instantiates
 * objects through the scene's DragItem templates matched by prefab id, then relinks rope coils,
 * pins and ropes by save id, so every object must exist before any linking step runs. The load
 * mode decides which entries are created, whether they come in fixed, and whether the inventory
 * and overlap check are applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Json;

public class LevelSerializer {
    /// <summary>
    /// These keys are shared by SaveAll and the load methods; changing a value leaves that field
    /// unreadable in level strings saved earlier.
    /// </summary>
    private const string INVENTORY = "inventory";
    private const string ROOM_PRESET = "roomPreset";
    private const string GAME_OBJECTS = "gameObjects";
    private const string PREFAB_ID = "prefabId";
    private const string SAVE_ID = "saveId";
    private const string MARKER = "marker";
    private const string NAME = "name";
    private const string ROPE_GENERATORS = "ropeGenerators";
    private const string ROPE_CONTROL_POINTS = "ropeControlPoints";

    // ROOM PRESETS
    public static string GetRoomPresetName(string sData) {
        // Returns null for null or empty input, for JSON whose root is not an object, and when the
        // roomPreset key is absent.
        if(sData != null && sData.Length > 0) {
            var sWholeData = JsonValue.Parse(sData) as JsonObject;
            JsonValue jvRoomPreset;
            if(sWholeData != null && sWholeData.TryGetValue(ROOM_PRESET, out jvRoomPreset)) {
                return (string)jvRoomPreset;
            }
        }
        return null;
    }

    // SERIALIZATION
    public static void CreateAllByString(string sData, LoadMode loadMode = LoadMode.EditMode) {
        // In GameMode the raw level string is handed to a ButtonIngameHelp in the scene, if there
        // is one, before any parsing, so help works for the level being loaded.
        if(loadMode == LoadMode.GameMode) { //помощь будет действовать для текущего уровня
            var ibih = GameObject.FindObjectOfType<ButtonIngameHelp>();
            if(ibih) {
                ibih.sData = sData;
            }
        }
        CreateAll(JsonValue.Parse(sData), loadMode);
    }

    public static void CreateAll(object data, LoadMode loadMode = LoadMode.EditMode) {
        var joRoot = data as System.Json.JsonObject;
        if(joRoot != null) {
            JsonValue jvValue;
            string roomPreset = string.Empty;
            if(joRoot.TryGetValue(ROOM_PRESET, out jvValue)) {
                roomPreset = (string)jvValue;
            }
            if(joRoot.TryGetValue(GAME_OBJECTS, out jvValue)) {
                // DragItems already in the scene act as prefab factories; Find takes the first
                // template whose prefabId matches.
                var lstDragItems = new List<DragItem>(GameObject.FindObjectsOfType<DragItem>());
                var jaGameObjects = jvValue as JsonArray;
                foreach(JsonValue jvGameObject in jaGameObjects) {
                    var joGameObject = jvGameObject as JsonObject;
                    // Entries that are not objects or have no name key are skipped, as are entries
                    // whose prefab id matches no template; a missing prefabId reads as 0.
                    if(joGameObject != null && joGameObject.TryGetValue(NAME, out jvValue)) {
                        string sName = (string)jvValue;
                        int prefabId = ParseJsonInt(joGameObject, PREFAB_ID);
                        var dragItem = lstDragItems.Find(di => di.prefabId == prefabId);
                        if(dragItem != null) {                            
                            // RopeItem templates are never instantiated here; ropes are rebuilt
                            // later from the rope generator entries.
                            if(!(dragItem is RopeItem)) { //чтобы не создавался первый RopeBlock
                                int saveId = ParseJsonInt(joGameObject, SAVE_ID);
                                int marker = ParseJsonInt(joGameObject, MARKER);
                                // A missing marker reads as 0, so in any mode but EditMode such an
                                // entry loads fixed; in EditMode nothing is fixed.
                                bool Fixed = loadMode != LoadMode.EditMode && marker == 0;
                                // create
                                GameObject goNew = null;
                                // Help and History create every entry with marker 0 passed on, a
                                // saved marker of 2 giving a movable block; GameMode creates only
                                // marker-0 (fixed) entries; EditMode creates all entries with
                                // their saved marker.
                                if(loadMode == LoadMode.HelpMode || loadMode == LoadMode.HistoryMode) {
                                    goNew = CreateGameObject(joGameObject, dragItem, saveId, Fixed, 0); 
                                } else if(loadMode != LoadMode.GameMode || Fixed) { // в игре только красные блоки
                                    goNew = CreateGameObject(joGameObject, dragItem, saveId, Fixed, marker); 
                                }
                            }
                        }
                    }
                }
            }
            // Links are restored only after all objects exist, matching the SaveScript.saveId
            // values that SaveAll assigned; a saveRopeBlockId of 0 means no link, and an id with
            // no matching RopeBlockObject passes null to SetRopeBlock.
            var listRopeCoils = GetSavedObjects<RopeCoilObject>();
            var listRopeAttachableObjects = GetSavedObjects<RopeAttachableObject>();   //присоединяемые к веревке объекты
            listRopeCoils.ForEach((rco) => {
                if(rco.saveRopeBlockId > 0) {
                    var ropeBlockObject = listRopeAttachableObjects.Find((rao) => rao is RopeBlockObject && rao.gameObject.GetComponent<SaveScript>() != null && rao.gameObject.GetComponent<SaveScript>().saveId == rco.saveRopeBlockId) as RopeBlockObject;
                    rco.SetRopeBlock(ropeBlockObject);
                }         
            });
            List<Pin> savedPins = GetSavedObjects<Pin>();
            List<PinAttachableObject> savedAttachableObj = GetSavedObjects<PinAttachableObject>();
            // Same scheme for pins: savePinId 0 means unattached, and an unmatched id passes null
            // to SetPin.
            savedAttachableObj.ForEach(ao => {
                if(ao.savePinId > 0) {
                    Pin pin = savedPins.Find(p => p.gameObject.GetComponent<SaveScript>() != null && p.gameObject.GetComponent<SaveScript>().saveId == ao.savePinId);
                    ao.SetPin(pin);
                }
            });
            // The first RopeItem found serves as the rope template; without one, saved ropes are
            // not recreated.
            var ri = GameObject.FindObjectOfType( typeof(RopeItem) ) as RopeItem; //ищем первый RopeBlock
            if(ri != null && joRoot.TryGetValue(ROPE_GENERATORS, out jvValue)) {
                // Ropes load fixed in every mode except EditMode.
                CreateRopes(jvValue as JsonArray, ri, listRopeAttachableObjects, loadMode != LoadMode.EditMode);
            }
            // Only Game and Help modes rebuild the inventory; Edit and History keep the container
            // as it is.
            if(loadMode == LoadMode.GameMode || loadMode == LoadMode.HelpMode) {
                if(joRoot.TryGetValue(INVENTORY, out jvValue)) {
                    CreateInventory(jvValue as JsonArray, loadMode);
                }
            }
            // Marks each live movable object that PhysicsUtil reports as overlapping; the flag is
            // only set here, never cleared.
            if(loadMode != LoadMode.HelpMode) { //в режиме помощи убираем эту проверку
                GetSavedObjects<MovableObjectScript>().ForEach(x => {
			if(PhysicsUtil.Instance.CheckOverlap(x.gameObject)) x.IsOverlapped = true;
		    });
	    }
        }
    }

    /// <summary>
    /// Always saves in EditMode. With needSpaces the compact text is parsed again by the
    /// System.Net.Json library only to indent it; GenerateIndentedJsonText is a static setting and
    /// stays on after this call.
    /// </summary>
    public static string SaveAllToString(bool needSpaces = true) {
        string sData = SaveAll(SaveMode.EditMode).ToString();
        if(needSpaces) {
            var oParser = new System.Net.Json.JsonTextParser();
            var joSaveData = oParser.Parse(sData) as System.Net.Json.JsonObjectCollection;
            System.Net.Json.JsonUtility.GenerateIndentedJsonText = true;
            sData = joSaveData.ToString();
        }
        return sData;
    }

    public static object SaveAll(SaveMode saveMode = SaveMode.EditMode) {
        var sbGameObject = new System.Json.JsonObject();
        var sRoomPreset = Application.loadedLevelName;
        sbGameObject.Add(ROOM_PRESET, sRoomPreset);
        var jaGameObjects = new System.Json.JsonArray();
        var lstSaveScript = new List<SaveScript>(GameObject.FindObjectsOfType<SaveScript>());
        // Sorting oldest first fixes both the save id order and the order in which prefabs are
        // counted into the inventory.
        lstSaveScript.Reverse();
        // лист упорядочивается по времени создания, чтобы правильные префабы попадали в инвентарь
        lstSaveScript.Sort((x, y) => y.TimeCreated > x.TimeCreated ? -1 : 1);
        var lstSaveForSerial = new List<SaveScript>();
        var inventoryItemList = new InventoryItemList();
        int saveId = 1;
        // Ids restart at 1 on every save and are stored on the SaveScript itself; for A (created
        // first, saved), B (not saved), C (saved) the result is A=1, B=0, C=2.
        foreach(var saveScript in lstSaveScript) {
            if(saveScript.MustSaveToGameObjects()) {
                saveScript.saveId = saveId;
                saveId++;
                lstSaveForSerial.Add(saveScript);
            } else if(saveScript.saveId > 0) {
                saveScript.saveId = 0;
            }
            // Inventory counting is independent of the gameObjects check; each qualifying object
            // adds 1 to its prefab's count.
            if(saveScript.MustSaveToInventory()) {
                inventoryItemList.AddItem(saveScript.prefabId, 1);
            }
        }        
        foreach(var saveScript in lstSaveForSerial) {
            // A separate pass is needed because mustSave can be cleared during this loop by a pair
            // partner; a skipped object still keeps the id given above.
            if(saveScript.mustSave && !MovableObjectScript.IsDestroyedGameObject(saveScript.gameObject) ) {
                var joGameObject = new System.Json.JsonObject();
                joGameObject.Add(NAME, saveScript.saveName);
                joGameObject.Add(PREFAB_ID, saveScript.prefabId);
                joGameObject.Add(SAVE_ID, saveScript.saveId);
                joGameObject.Add("position", Vector3ToJson(saveScript.gameObject.transform.position));
                joGameObject.Add("rotation", QuaternionToJson(saveScript.gameObject.transform.rotation));
                // In History saves the marker is 2 for a movable, non-fixed block and 0 otherwise,
                // including objects without MovableObjectScript; on load 0 means fixed and 2 means
                // movable.
                if(saveMode == SaveMode.HistoryMode) { //каждый блок из истории стал фиксированным (в обычном режиме будет проигнорирован)
                    var mos = saveScript.GetComponent<MovableObjectScript>();
                    joGameObject.Add(MARKER, (mos && !mos.Fixed) ? 2 : 0);
                } else {
                    joGameObject.Add(MARKER, saveScript.Marker);
                }
                // A paired object stores its partner's transform in its own entry and clears the
                // partner's mustSave, so the partner is not written separately; this only takes
                // effect if the partner comes later in creation order, and mustSave stays false on
                // the scene object.
                if(saveScript.GetComponent<PairObjectScript>() != null) {
                    var poc = saveScript.GetComponent<PairObjectScript>();
                    if(poc.pair) {
                        joGameObject.Add("posPair", Vector3ToJson(poc.pair.transform.position));
                        joGameObject.Add("rotPair", QuaternionToJson(poc.pair.transform.rotation));
                        if(poc.pair.GetComponent<SaveScript>() != null) {
                            poc.pair.GetComponent<SaveScript>().mustSave = false;
                        }
                    }
                }
                // Only components on the object itself are asked for data, and every value is
                // written as a string; loading gives the same entry to ISaveComponents in children
                // too.
                var components = saveScript.GetComponents<Component>();
                foreach(var component in components) {
                    var item = component as ISaveComponent;
                    if(item != null) {
                        foreach(var pair in item.GetSaveData()) {
                            joGameObject.Add(pair.Key, pair.Value.ToString());
                        }
                    }
                }
                jaGameObjects.Add(joGameObject);
            }
        }
        sbGameObject.Add(GAME_OBJECTS, jaGameObjects);
        // Runs after ids are assigned, since each control point is written as its
        // SaveScript.saveId.
        var jaRopeGenerators = new System.Json.JsonArray();
        var ropeGenerators = GameObject.FindObjectsOfType<RopeGenerator>();        
        foreach(var ropeGenerator in ropeGenerators) {
            if(ropeGenerator.MustSave) {
                var joRopeGenerator = new System.Json.JsonObject();
                var jaControlPoints = new System.Json.JsonArray();
                foreach(var cp in ropeGenerator.startControlPoints) {
                    jaControlPoints.Add(cp.GetComponent<SaveScript>().saveId);
                }
                joRopeGenerator.Add(ROPE_CONTROL_POINTS, jaControlPoints);
                foreach(var pair in ropeGenerator.GetSaveData()) {
                    joRopeGenerator.Add(pair.Key, pair.Value.ToString());
                }
                jaRopeGenerators.Add(joRopeGenerator);
            }
        }
        sbGameObject.Add(ROPE_GENERATORS, jaRopeGenerators);
        var jaInventory = new System.Json.JsonArray();
        foreach(InventoryItem ii in inventoryItemList) {
            var joInventoryItem = new System.Json.JsonObject();
            joInventoryItem.Add(PREFAB_ID, ii.PrefabId);
            joInventoryItem.Add("count", ii.Count);
            jaInventory.Add(joInventoryItem);
        }
        sbGameObject.Add(INVENTORY, jaInventory);

        return sbGameObject;
    }

    /// <summary>
    /// Returns the prefab ids, as strings, of the default kit plus the level's saved inventory,
    /// each saved item added with count+countAdd as both count and maximum; returns an empty list
    /// when the level has no inventory key.
    /// </summary>
    public static List<string> GetLevelInventory(LevelContainer lc) {
        var resultList = new List<string>();
        var data = JsonValue.Parse(lc.StrData);
        var joRoot = data as System.Json.JsonObject;
        JsonValue jvValue;
        if(joRoot != null && joRoot.TryGetValue(INVENTORY, out jvValue)) { //из сохраненных данных уровня берем инвентарь
            var jaInventory = jvValue as JsonArray;
            var inventoryItemList = InventoryItemList.GetCurrentDefaultKit();
            foreach(JsonValue jaInventoryItem in jaInventory) {
                var joInventoryItem = jaInventoryItem as JsonObject;
                inventoryItemList.AddItem(
                    ParseJsonInt(joInventoryItem, PREFAB_ID),
                    ParseJsonInt(joInventoryItem, "count") + ParseJsonInt(joInventoryItem, "countAdd"),
                    ParseJsonInt(joInventoryItem, "count") + ParseJsonInt(joInventoryItem, "countAdd"));
            }
            foreach(InventoryItem item in inventoryItemList) {
                resultList.Add(item.PrefabId.ToString());
            }
        }
        return resultList;
    }

    // технические методы
    private static List<T> GetSavedObjects<T>() where T : Component {
        // Keeps components on objects with no MovableObjectScript, and those whose
        // MovableObjectScript is not marked destroyed.
        var allObjects = new List<T>();
        var savedObjects = GameObject.FindObjectsOfType<T> ();
        foreach(var savedObject in savedObjects) {            
            if(!savedObject.GetComponent<MovableObjectScript>() || !savedObject.GetComponent<MovableObjectScript>().destroyed) { //если он уже уничтожен
                allObjects.Add(savedObject);
            }            
        }
        return allObjects;
    }

    // вывод
    private static GameObject CreateGameObject(System.Json.JsonObject joGameObject, DragItem dragItem, int saveId, bool Fixed, int marker) {
        // A missing position gives the zero vector; a missing rotation gives a quaternion with all
        // four components 0.
        var position = ParseJsonVector3(joGameObject, "position");
        var rotation = ParseJsonQuaternion(joGameObject, "rotation");
        JsonValue dummy;
        // Whether a posPair key is present decides whether the pair partner is created from
        // posPair and rotPair.
        var goNew = joGameObject.TryGetValue("posPair", out dummy) ?
            dragItem.CreateObjectByPrefab(saveId, Fixed, marker, false, position, rotation, Fixed, ParseJsonVector3(joGameObject, "posPair"), ParseJsonQuaternion(joGameObject, "rotPair") ) :
                dragItem.CreateObjectByPrefab(saveId, Fixed, marker, false, position, rotation);
        var saveScript = goNew.GetComponent<SaveScript>();
        if(saveScript) {
            // debug is true only when the entry's debug value is exactly 1.
            saveScript.debug = ParseJsonInt(joGameObject, "debug") == 1;
        }
        var parser = new JsonParser(joGameObject);
        // Every ISaveComponent on the new object or its children reads from the same entry.
        var components = goNew.GetComponentsInChildren<Component>(); // getcomponentsinchildren
        foreach(var component in components) {
            var item = component as ISaveComponent;
            if(item != null) {
                item.LoadSaveData(parser);
            }
        }
        return goNew;
    }

    private static void CreateRopes(System.Json.JsonArray joRopeGenerators, RopeItem ri, List<RopeAttachableObject> savedRopeAttachableObjects, bool Fixed) {
        // Generators without a control point array are skipped; saved ids with no live attachable
        // object are dropped, so a rope can be built with fewer points than were saved.
        foreach(var jvRopeGenerator in joRopeGenerators) {
            var joRopeGenerator = jvRopeGenerator as JsonObject;
            JsonValue jvControlPoints;
            if(joRopeGenerator.TryGetValue(ROPE_CONTROL_POINTS, out jvControlPoints)) {
                var jaControlPoints = jvControlPoints as JsonArray;
                var controlPointObjects = new List<RopeAttachableObject>();
                foreach(var jvControlPoint in jaControlPoints) {
                    var controlPoint = savedRopeAttachableObjects.Find(rao => rao.gameObject.GetComponent<SaveScript>() != null && rao.gameObject.GetComponent<SaveScript>().saveId == (int)jvControlPoint);
                    if(controlPoint != null) {
                        controlPointObjects.Add(controlPoint);
                    }
                }
                var ropeGenerator = ri.CreateObjectByPrefab(controlPointObjects, Fixed);
                var parser = new JsonParser(joRopeGenerator);
                ropeGenerator.LoadSaveData(parser);
            }
        }
    }

    private static void CreateInventory(System.Json.JsonArray joInventory, LoadMode loadMode) {
        var dragContainer = DragContainer.Instance;
        // Starts from the current default kit and adds the level's items to it.
        var inventoryItemList = InventoryItemList.GetCurrentDefaultKit();
        if(loadMode != LoadMode.EditMode) { // из уровня
            foreach(JsonValue jvInventoryItem in joInventory) {
                JsonObject joInventoryItem = jvInventoryItem as JsonObject;
                // With count 2 and countAdd 1, GameMode adds 3 of 3 and HelpMode adds 1 of 3; the
                // maximum is always count+countAdd.
                inventoryItemList.AddItem(
                    ParseJsonInt(joInventoryItem, PREFAB_ID),
                    loadMode == LoadMode.GameMode ? ParseJsonInt(joInventoryItem, "count") + ParseJsonInt(joInventoryItem, "countAdd") : ParseJsonInt(joInventoryItem, "countAdd"),
                    ParseJsonInt(joInventoryItem, "count") + ParseJsonInt(joInventoryItem, "countAdd"));
            }
        }
        var goList = new List<GameObject>();
        // Kit items with no matching DragItem in the scene are left out of the container.
        var dragItems = new List<DragItem>(GameObject.FindObjectsOfType<DragItem>());
        foreach(InventoryItem item in inventoryItemList) { // заполняем из списка
            var dragItem = dragItems.Find(di => di.prefabId == item.PrefabId);
            if(dragItem) {
                dragItem.SetNumbers(item.Count, item.MaxCount);
                goList.Add(dragItem.gameObject);
            }
        }
        dragContainer.dragItems = goList.ToArray();
        // Every DragItem, listed or not, is moved to the hidden point; the container lays out its
        // listed items afterwards.
        dragItems.ForEach( di => {
            di.gameObject.transform.position = dragContainer.hiddenPoint.transform.position;
        });
        // OnChange runs after dragItems is replaced, then ChangeSize gets the new item count.
        dragContainer.OnChange();
        dragContainer.ChangeSize(dragContainer.dragItems.Length);
    }

    // технические методы
    private static Vector3 ParseJsonVector3(System.Json.JsonObject jo, string name) {
        // A missing key or a non-object value gives the zero vector, and missing components read
        // as 0.
        JsonValue jvValue;
        jo.TryGetValue(name, out jvValue);
        var joVector3 = jvValue as System.Json.JsonObject;
        return joVector3 != null ? new Vector3(ParseJsonFloat(joVector3, "x"), ParseJsonFloat(joVector3, "y"), ParseJsonFloat(joVector3, "z")) : new Vector3();
    }

    private static Quaternion ParseJsonQuaternion(System.Json.JsonObject jo, string name) {
        JsonValue jvValue;
        jo.TryGetValue(name, out jvValue);
        // Falls back to a quaternion with all four components 0, not the identity rotation.
        var joQuaternion = jvValue as System.Json.JsonObject;
        return joQuaternion != null ? new Quaternion(ParseJsonFloat(joQuaternion, "x"), ParseJsonFloat(joQuaternion, "y"), ParseJsonFloat(joQuaternion, "z"), ParseJsonFloat(joQuaternion, "w")) : new Quaternion();
    }

    private static float ParseJsonFloat(System.Json.JsonObject jo, string name) {
        JsonValue jvValue;
        // A missing key reads as 0, so absent fields load as zero.
        return jo.TryGetValue(name, out jvValue) ? (float)jvValue : 0;
    }

    internal static int ParseJsonInt(System.Json.JsonObject jo, string name) {
        JsonValue jvValue;
        // Missing keys read as 0, which is why 0 means "no id" for save ids and "fixed" for
        // markers.
        return jo.TryGetValue(name, out jvValue) ? (int)jvValue : 0;
    }

    private static string ParseJsonString(System.Json.JsonObject jo, string name) {
        JsonValue jvValue;
        // A missing key returns string.Empty, not null.
        return jo.TryGetValue(name, out jvValue) ? (string)jvValue : string.Empty;
    }

    private static System.Json.JsonObject Vector3ToJson(Vector3 v3) {
        var joVector3 = new System.Json.JsonObject();
        // Written with four decimals in invariant culture, so 1.23456 becomes "1.2346" with a dot
        // whatever the system locale.
        joVector3.Add("x", v3.x.ToString("F4", CultureInfo.InvariantCulture));
        joVector3.Add("y", v3.y.ToString("F4", CultureInfo.InvariantCulture));
        joVector3.Add("z", v3.z.ToString("F4", CultureInfo.InvariantCulture));
        return joVector3;
    }

    private static System.Json.JsonObject QuaternionToJson(Quaternion rot) {
        var joRotation = new System.Json.JsonObject();
        // Rotations keep eight decimals, because quaternion components lie between -1 and 1.
        joRotation.Add("x", rot.x.ToString("F8", CultureInfo.InvariantCulture));
        joRotation.Add("y", rot.y.ToString("F8", CultureInfo.InvariantCulture));
        joRotation.Add("z", rot.z.ToString("F8", CultureInfo.InvariantCulture));
        joRotation.Add("w", rot.w.ToString("F8", CultureInfo.InvariantCulture));
        return joRotation;
    }
}
