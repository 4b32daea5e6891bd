/*
 * Converts MissionTemplate data between its Unity-typed form and plainer forms. Enum arrays go to
 * and from boxed ArrayLists, GameObject arrays go to names and names back to instantiated prefabs,
 * string arrays become SerializableSets, and text keys become enums. AssignArenaForegrounIDs is
 * the entry point that walks every template under Resources/MissionTemplates and fills
 * ForegroundId from each template's foreGround string. The two directions handle null differently:
 * the ArrayList builders turn null into an empty list, while the reverse converters return null
 * for null.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using System;


public static class MissionTemplateConverter {
    
    
    
    /// <summary>
    /// Boxes each CarID in order. A null array gives an empty list rather than null, so passing the
    /// result to convertToArrayCar yields an empty array, not null.
    /// </summary>
    private static ArrayList convertToArrayList(CarID[] array) {
        ArrayList list = new ArrayList();
        if(array != null) {
            for(int i = 0; i < array.Length; i++) {
                list.Add(array[i]);
            }
        }
        
        return list;
    }

    /// <summary>
    /// Same behaviour as the CarID overload, for helmets.
    /// </summary>
    private static ArrayList convertToArrayList(HelmetID[] array) {
        ArrayList list = new ArrayList();
        if(array != null) {
            for(int i = 0; i < array.Length; i++) {
                list.Add(array[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Same behaviour as the CarID overload, for levels.
    /// </summary>
    private static ArrayList convertToArrayList(LevelID[] array) {
        ArrayList list = new ArrayList();
        if(array != null) {
            for(int i = 0; i < array.Length; i++) {
                list.Add(array[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps each layout's position: a null entry leaves a null name at the same index, so [A,
    /// null, B] becomes ["A", null, "B"].
    /// </summary>
    private static string[] collectableLayoutConverter(GameObject[] array) {
        if(array != null) {
            string[] templist = new string[array.Length];
            for(int i = 0; i < array.Length; i++) {
                if(array[i] != null) {
                    templist[i] = array[i].name;
                }

            }
            return templist;
        }
        return null;
    }
   
    /// <summary>
    /// Returns null both for a null array and when nothing ended up in the set, so an empty array
    /// also maps to null.
    /// </summary>
    private static Utils.SerializableSet<string> convertToSerializedSet(string[] array) {
        Utils.SerializableSet<string> set = new Utils.SerializableSet<string>();
        if(array != null) {
            for(int i = 0; i < array.Length; i++) {
                set.Add(array[i]);
            }
        }
        if(set.Count > 0)
            return set;
        else
            return null;
    }

    /// <summary>
    /// Writes into the loaded template objects in memory and always returns true, whether or not
    /// any templates were found.
    /// </summary>
    public static bool AssignArenaForegrounIDs() {
        MissionTemplate[] templates = Resources.LoadAll<MissionTemplate>("MissionTemplates");
        foreach(MissionTemplate temp in templates) {
            temp.ForegroundId = convertForegroundStringToID(temp.ForeGround);
        }
        return true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "Sparkles" falls to None, and a null string also
    /// reaches the default branch. Several keys differ from their enum names, such as "sparkles" to
    /// FireSparkles and "robotsmoke" to OilSmoke.
    /// </summary>
    private static ArenaForeGroundID convertForegroundStringToID(string foreground) {
        switch(foreground) {
            case "halloween":
                return ArenaForeGroundID.Halloween;            
            case "china":
                return ArenaForeGroundID.China;            
            case "snowrain":
                return ArenaForeGroundID.SnowRain;            
            case "fog":
                return ArenaForeGroundID.Fog;            
            case "blizzard":
                return ArenaForeGroundID.Blizzard;            
            case "heartrain":
                return ArenaForeGroundID.HeartRain;            
            case "heavyrain":
                return ArenaForeGroundID.HeavyRain;            
            case "turboparticles":
                return ArenaForeGroundID.TurboParticles;            
            case "underwater":
                return ArenaForeGroundID.Underwater;            
            case "sparkles":
                return ArenaForeGroundID.FireSparkles;            
            case "robotsmoke":
                return ArenaForeGroundID.OilSmoke;            
            case "flames":
                return ArenaForeGroundID.Flames;            
            case "shootingstars":
                return ArenaForeGroundID.ShootingStars;            
            default:
                return ArenaForeGroundID.None;
        }
    }
    
    
    /// <summary>
    /// Element order is preserved, and every element must unbox to LevelID. The Car and Helmet
    /// versions below follow the same pattern.
    /// </summary>
    private static LevelID[] convertToArrayLevel(ArrayList arrayList) {
        if(arrayList == null)
            return null;
        LevelID[] tempArray = new LevelID[arrayList.Count];
        for(int i = 0; i < arrayList.Count; i++) {
            tempArray[i] = (LevelID)arrayList[i];
        }
        return tempArray;
    }

    private static CarID[] convertToArrayCar(ArrayList arrayList) {
        if(arrayList == null)
            return null;
        CarID[] tempArray = new CarID[arrayList.Count];
        for(int i = 0; i < arrayList.Count; i++) {
            tempArray[i] = (CarID)arrayList[i];
        }
        return tempArray;
    }

    private static HelmetID[] convertToArrayHelmet(ArrayList arrayList) {
        if(arrayList == null)
            return null;
        HelmetID[] tempArray = new HelmetID[arrayList.Count];
        for(int i = 0; i < arrayList.Count; i++) {
            tempArray[i] = (HelmetID)arrayList[i];
        }
        return tempArray;
    }

    /// <summary>
    /// Loads each name from Resources under SceneObjects/ObjectLayouts and instantiates a new copy
    /// in the scene, which the caller then owns. A missing prefab is logged and leaves a null slot,
    /// so the output length always matches the input.
    /// </summary>
    public static GameObject[] convertCollectableLayouts(string[] stringList) {
        if(stringList == null)
            return null;

        GameObject[] tempLayouts = new GameObject[stringList.Length];
        for(int i = 0; i < stringList.Length; i++) {
            GameObject prefab = (GameObject)Resources.Load("SceneObjects/ObjectLayouts/" + stringList[i]);
            if(prefab != null)
                tempLayouts[i] = GameObject.Instantiate(prefab);
            else
                Debug.LogError(stringList[i] + " was not found");
        }
        return tempLayouts;
    }

    /// <summary>
    /// objectName must not be null, since Equals is called on it. An empty name returns null
    /// without loading; otherwise the prefab is loaded from Level Items and a fresh instance is
    /// returned.
    /// </summary>
    public static GameObject convertCollectableObject(string objectName) {
        if(!objectName.Equals(string.Empty)) {
            GameObject temp = (GameObject)Resources.Load("Level Items/" + objectName);
            if(temp != null)
                return GameObject.Instantiate(temp);
            else
                Debug.LogError(objectName + " was not found");
        }
        return null;
    }

    /// <summary>
    /// Element order follows the set's enumeration order.
    /// </summary>
    private static string[] convertToStringArray(Utils.SerializableSet<string> set) {
        if(set == null)
            return null;
        return set.ToArray();
    }
    
    /// <summary>
    /// The output has the same length as the input, and counter advances for every element,
    /// including unmatched ones, so it always equals i. An unrecognised or differently cased key
    /// leaves default(Utils.SuddenDeathType), the value 0, in its slot, so ["water", "x", "mine"]
    /// becomes [Water, 0, Mine]. Note the mixed key styles: "randomItems" and "burningTyres" are
    /// camelCase, and "tyre" maps to Tyres.
    /// </summary>
    private static Utils.SuddenDeathType[] convertSuddenDeathStringsToEnums(string[] stringDeaths) {
        if(stringDeaths == null)
            return null;
        Utils.SuddenDeathType[] tempTypes = new Utils.SuddenDeathType[stringDeaths.Length];
        int counter = 0;
        for(int i = 0; i < tempTypes.Length; i++) {
            switch(stringDeaths[i]) {
                case "water":
                    tempTypes[counter] = Utils.SuddenDeathType.Water;
                    break;
                case "staticwater":
                    tempTypes[counter] = Utils.SuddenDeathType.StaticWater;
                    break;
                case "asteroids":
                    tempTypes[counter] = Utils.SuddenDeathType.Asteroids;
                    break;
                case "spikes":
                    tempTypes[counter] = Utils.SuddenDeathType.Spikes;
                    break;
                case "volcano":
                    tempTypes[counter] = Utils.SuddenDeathType.Volcano;
                    break;
                case "cows":
                    tempTypes[counter] = Utils.SuddenDeathType.Cows;
                    break;
                case "football":
                    tempTypes[counter] = Utils.SuddenDeathType.Football;
                    break;
                case "mine":
                    tempTypes[counter] = Utils.SuddenDeathType.Mine;
                    break;
                case "tyre":
                    tempTypes[counter] = Utils.SuddenDeathType.Tyres;
                    break;
                case "randomItems":
                    tempTypes[counter] = Utils.SuddenDeathType.RandomItems;
                    break;
                case "penguins":
                    tempTypes[counter] = Utils.SuddenDeathType.Penguins;
                    break;
                case "rockets":
                    tempTypes[counter] = Utils.SuddenDeathType.Rockets;
                    break;
                case "lanterns":
                    tempTypes[counter] = Utils.SuddenDeathType.Lanterns;
                    break;
                case "burningTyres":
                    tempTypes[counter] = Utils.SuddenDeathType.BurningTyres;
                    break;
            }
            counter++;
        }
        return tempTypes;
    }
}
