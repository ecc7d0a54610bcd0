/*
 * Edit-mode tool that stores a character rig's colliders, bone tags and mount-point slots, and
 * applies them again later, keyed by character type and evolution. Save methods read live
 * components from the character into the two public lists and create missing character or
 * evolution entries along the way. Add methods look those entries up and build components from
 * them. Collider work goes through FrogIk's IkBodyparts, which each public collider method
 * initialises before reading bones. Slots are tied to bones by ParentBoneName and found again by
 * slot Name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;

/// <summary>
/// Handle the colliders of the character
/// </summary>
[ExecuteInEditMode]
public class FrogColliderInitializer : MonoBehaviour
{
    #region Public Members

    /// <summary>
    /// One entry per slot. Its Name is matched against child object names when saving and removing,
    /// and its ParentBoneName is matched against bone names when adding. The save methods edit
    /// these entries in place.
    /// </summary>
    public List<CharacterSlot> CharacterMountPoints;
    /// <summary>
    /// The lookup returns the first entry with the matching type and the first matching evolution
    /// inside it, so later duplicates are never read.
    /// </summary>
    public List<CharacterColliderSettings> CharacterColliderSettings = new List<CharacterColliderSettings>();

    #endregion

    #region ColliderSetup

    /// <summary>
    /// Returns null when the list is null or empty, or when no entry matches. If an entry with the
    /// right type lacks the evolution, a message is logged and the scan moves on to later entries.
    /// For example, with two Frog entries where only the second holds the evolution, one log line
    /// appears and the second entry's settings are returned.
    /// </summary>
    private ColliderSettings GetCharacterColliderSettingsForCharacterTypEvolution(Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        if (this.CharacterColliderSettings == null || this.CharacterColliderSettings.Count == 0)
        {
            return null;
        }

        foreach (CharacterColliderSettings charDef in this.CharacterColliderSettings)
        {
            if (charDef.CharacterTyp == characterTyp)
            {
                foreach (ColliderSettings evoDef in charDef.EvolutionSettings)
                {
                    if (evoDef.Evolution == evolution)
                    {
                        return evoDef;
                    }
                }
                DebugController.Log("No CharacterColliderSettings found in Evo-List, for Character '" + characterTyp+ "' at evolution '" + evolution + "', using statics!");
            }
        }

        return null;
    }

    /// <summary>
    /// Requires a FrogIk on the prefab and initialises its IkBodyparts before any bone is read. New
    /// colliders are added next to any that already exist; FrogSetup.AddCollidersAndTags removes
    /// all colliders first.
    /// </summary>
    public void AddCollidersAndTags(GameObject prefab, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        FrogIk frogIk = prefab.GetComponent<FrogIk>();
        if (frogIk == null)
        {
            Debug.LogError("No FrogIk Component found on '" + prefab.name + "', copy it form a pre-setup character and try again!");
            return;
        }

        //init
        frogIk.IkBodyparts.Init();
        IkBodyParts ikBodyParts = frogIk.IkBodyparts;

        //load our settings
        ColliderSettings characterColliderSettings = GetCharacterColliderSettingsForCharacterTypEvolution(characterTyp, evolution);

        if (characterColliderSettings == null)
        {
            Debug.LogError("Unable to find CharacterColliderSettings for Character '" + characterTyp + "' on evolution '" + evolution + "'!");
            return;
        }

        // Head collider
        CapsuleColliderSettings headCol = characterColliderSettings.Head;
        // The tag is written into the stored settings object, and AddCapsuleCollider then copies
        // it onto the bone.
        headCol.TransformTag = "Head";
        AddCapsuleCollider(ikBodyParts.Head.EndBone, headCol);

        // Body collider
        CapsuleColliderSettings bodyCol = characterColliderSettings.Body;
        bodyCol.TransformTag = "Body";
        AddCapsuleCollider(ikBodyParts.Body.EndBone, bodyCol);

        // ==ARMS==
        //upper collider
        CapsuleColliderSettings upperArmSet = characterColliderSettings.UpperArm;
        // The same settings object serves both arms, so its tag must be reassigned between the two
        // calls. Each bone then gets its own side tag, and afterwards the stored object keeps
        // "Right Arm". This assign-then-add pattern repeats for every paired part below.
        upperArmSet.TransformTag = "Left Arm";
        AddCapsuleCollider(ikBodyParts.ArmLeft.StartBone, upperArmSet);
        upperArmSet.TransformTag = "Right Arm";
        AddCapsuleCollider(ikBodyParts.ArmRight.StartBone, upperArmSet);

        //middle collider
        CapsuleColliderSettings lowerArmSet = characterColliderSettings.LowerArm;
        lowerArmSet.TransformTag = "Left Arm";
        AddCapsuleCollider(ikBodyParts.ArmLeft.MiddleBone, lowerArmSet);
        lowerArmSet.TransformTag = "Right Arm";
        AddCapsuleCollider(ikBodyParts.ArmRight.MiddleBone, lowerArmSet);

        // hand collider
        CapsuleColliderSettings handSet = characterColliderSettings.Hand;
        handSet.TransformTag = "Left Arm";
        AddCapsuleCollider(ikBodyParts.ArmLeft.EndBone, handSet);
        handSet.TransformTag = "Right Arm";
        AddCapsuleCollider(ikBodyParts.ArmRight.EndBone, handSet);

        // ==LEGS==
        // upper collider
        CapsuleColliderSettings upperLegSet = characterColliderSettings.UpperLeg;
        upperLegSet.TransformTag = "Left Leg";
        AddCapsuleCollider(ikBodyParts.LegLeft.StartBone, upperLegSet);
        upperLegSet.TransformTag = "Right Leg";
        AddCapsuleCollider(ikBodyParts.LegRight.StartBone, upperLegSet);

        // lower collider
        CapsuleColliderSettings lowerLegSet = characterColliderSettings.LowerLeg;
        lowerLegSet.TransformTag = "Left Leg";
        AddCapsuleCollider(ikBodyParts.LegLeft.MiddleBone, lowerLegSet);
        lowerLegSet.TransformTag = "Right Leg";
        AddCapsuleCollider(ikBodyParts.LegRight.MiddleBone, lowerLegSet);

        // foot collider
        BoxColliderSettings footCollSet = characterColliderSettings.Foot;
        // The foot uses a box instead of a capsule, and the same left/right tag swap applies.
        footCollSet.TransformTag = "Left Leg";
        AddBoxCollider(ikBodyParts.LegLeft.EndBone, footCollSet);
        footCollSet.TransformTag = "Right Leg";
        AddBoxCollider(ikBodyParts.LegRight.EndBone, footCollSet);

        // free iKBodyParts
        frogIk.IkBodyparts.Clear();
    }

    /// <summary>
    /// Copies the colliders currently on the prefab's bones into the entry for this type and
    /// evolution, creating that entry first if it is missing. FrogIk's IkBodyparts is initialised
    /// before the bones are read and cleared at the end.
    /// </summary>
    public void SaveCollidersAndTags(GameObject prefab, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        //find frogik comp
        FrogIk frogIk = prefab.GetComponent<FrogIk>();
        if (frogIk == null)
        {
            Debug.LogError("No FrogIk Component found on '" + prefab.name + "', copy it form a pre-setup character and try again!");
            return;
        }
        //we need to init, becaus we are in the editor mode (no awake call)
        frogIk.IkBodyparts.Init();
        IkBodyParts ikBodyParts = frogIk.IkBodyparts;

        //load our settings
        ColliderSettings characterColliderSettings = GetCharacterColliderSettingsForCharacterTypEvolution(characterTyp, evolution);

        if (characterColliderSettings == null)
        {
            //There is no definition so far this should not happen normally, but in practise yes :)
            DebugController.Log("There is no entry for this evo!");

            // A non-empty list means the type may already exist. In that case only an evolution
            // entry is appended; a whole character entry is created only when no entry has the
            // type.
            if (this.CharacterColliderSettings != null && this.CharacterColliderSettings.Count > 0)
            {
                //search for character
                foreach (CharacterColliderSettings charDef in this.CharacterColliderSettings)
                {
                    // This entry has the type, so the new evolution goes into it and the scan
                    // stops.
                    if (charDef.CharacterTyp == characterTyp)
                    {
                        //character available, only add the Evolution
                        charDef.EvolutionSettings.Add(new ColliderSettings() { Name = evolution.ToString(), Evolution = evolution });
                        // The lookup now finds the entry appended just above, because before the
                        // append no entry of this type held this evolution.
                        characterColliderSettings = GetCharacterColliderSettingsForCharacterTypEvolution(characterTyp, evolution);
                        break;
                    }
                    else
                    {
                        // A mismatch only skips ahead when some later entry has the type. For
                        // example, saving Frog into [Lizard, Frog] skips Lizard and then appends
                        // to Frog.
                        if (this.CharacterColliderSettings.Any(c => c.CharacterTyp == characterTyp))
                        {
                            continue;
                        }
                        //character not available, create new one
                        CreateNewCharacterEntry(characterTyp, evolution);
                        // No entry has this type at all, so a new one is created with its single
                        // evolution and looked up again.
                        characterColliderSettings = GetCharacterColliderSettingsForCharacterTypEvolution(characterTyp, evolution);

                        //our character is not in the list at all, stop iteration

                        break;
                    }
                }
            }
            else
            {
                // no characters so far, create new list & entry
                CreateNewCharacterEntry(characterTyp, evolution);
                // The list was empty, so the new character entry is the only one and the lookup
                // returns its evolution.
                characterColliderSettings = GetCharacterColliderSettingsForCharacterTypEvolution(characterTyp, evolution);
            }
        }

        if (characterColliderSettings == null)
        {
            Debug.LogError("Something went wrong here, there is still no entry, but we should have create a new on above, check the code!");
        }
        // entry is there, start process here

        AddOrAlterColliderSettings(characterColliderSettings, ikBodyParts, characterTyp, evolution);

        //free FrogIk
        frogIk.IkBodyparts.Clear();
    }

    /// <summary>
    /// Appends a character entry whose Name comes from the enum text, holding one empty
    /// ColliderSettings for the evolution.
    /// </summary>
    private void CreateNewCharacterEntry(Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        CharacterColliderSettings newCharacter = new CharacterColliderSettings();
        newCharacter.Name = characterTyp.ToString();
        newCharacter.CharacterTyp = characterTyp;
        newCharacter.EvolutionSettings.Add(new ColliderSettings() { Name = evolution.ToString(), Evolution = evolution });
        this.CharacterColliderSettings.Add(newCharacter);
    }

    /// <summary>
    /// Reads only the right arm and right leg bones. AddCollidersAndTags applies each stored value
    /// to both sides, so a left side is rebuilt as a copy of the right. Each Save overwrites every
    /// field of its part, including the tag.
    /// </summary>
    private void AddOrAlterColliderSettings(ColliderSettings characterColliderSettings, IkBodyParts ikBodyParts, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        //get all colliders & save them
        //head
        characterColliderSettings.Head.Save(((CapsuleCollider) ikBodyParts.Head.EndBone.GetComponent(typeof (CapsuleCollider))), "Head");

        //body
        characterColliderSettings.Body.Save(((CapsuleCollider) ikBodyParts.Body.EndBone.GetComponent(typeof (CapsuleCollider))), "Body");

        // arms
        characterColliderSettings.UpperArm.Save(((CapsuleCollider) ikBodyParts.ArmRight.StartBone.GetComponent(typeof (CapsuleCollider))), "Right Arm");
        characterColliderSettings.LowerArm.Save(((CapsuleCollider) ikBodyParts.ArmRight.MiddleBone.GetComponent(typeof (CapsuleCollider))), "Right Arm");
        characterColliderSettings.Hand.Save(((CapsuleCollider)ikBodyParts.ArmRight.EndBone.GetComponent(typeof(CapsuleCollider))), "Right Arm");

        //legs
        characterColliderSettings.UpperLeg.Save(((CapsuleCollider) ikBodyParts.LegRight.StartBone.GetComponent(typeof (CapsuleCollider))), "Right Leg");
        characterColliderSettings.LowerLeg.Save(((CapsuleCollider) ikBodyParts.LegRight.MiddleBone.GetComponent(typeof (CapsuleCollider))), "Right Leg");
        // The foot is read as a BoxCollider, which matches what AddBoxCollider creates.
        characterColliderSettings.Foot.Save(((BoxCollider) ikBodyParts.LegRight.EndBone.GetComponent(typeof (BoxCollider))), "Right Leg");
    }

    #endregion

    #region CharacterSlotSetup

    /// <summary>
    /// For each mount point, the first child whose name equals ParentBoneName gets a new instance
    /// of mountPointPrefab. The inner break limits each mount point to one slot even when several
    /// bones share that name.
    /// </summary>
    public void AddCharacterSlots(GameObject character, GameObject mountPointPrefab, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        // GetComponentsInChildren includes the character's own transform, so a mount point can
        // also name the root object.
        Transform[] allChildrenTransforms = character.GetComponentsInChildren<Transform>();
        int added = 0;

        foreach (CharacterSlot mountPoint in this.CharacterMountPoints)
        {
            foreach (Transform child in allChildrenTransforms)
            {
                if (mountPoint.ParentBoneName.Equals(child.name))
                {
                    //we need a child transform of the bone-transform
                    added++;
                    GameObject newSlot = GameObject.Instantiate(mountPointPrefab) as GameObject;
                    if (newSlot != null)
                    {
                        //Get data from CharacterMountPoints
                        CharacterSlotTransforms characterSlotTransform = mountPoint.GetSlotTransformsForCharacter(characterTyp, evolution);

                        if (characterSlotTransform == null)
                        {
                            Debug.LogError("Unable to create slot '" + mountPoint.Name + "' for character '" + characterTyp + "' on evolution '" + evolution + "', no Transform-Settings found!");
                            break;
                        }

                        //fix mount-position
                        newSlot.transform.position = child.transform.position;
                        
                        //setup & attach to parent
                        newSlot.transform.parent = child;
                        // By now the slot is a child of the bone. Its name and tag come from the
                        // mount point, and the local position, rotation and scale set next come
                        // from the stored transforms, which places the slot relative to the bone.
                        newSlot.name = mountPoint.Name;
                        newSlot.tag = mountPoint.Tag;
                        
                        // position it
                        newSlot.transform.localPosition = characterSlotTransform.RelativePosition;
                        newSlot.transform.localEulerAngles = characterSlotTransform.RelativeRotation;
                        newSlot.transform.localScale = characterSlotTransform.Scale;
                    }
                    else
                    {
                        DebugController.LogWarning("Slot '" + mountPoint.Name + "' was not created as child of '" + child.name + "'!");
                    }
                    //break out
                    break;
                }
            }
        }

        // Reports matched mount points against the total number of entries.
        DebugController.Log("Added " + added + "/" + this.CharacterMountPoints.Count + " slots to the character!");
    }

    /// <summary>
    /// Deletes, for each mount point, the first child whose name equals the mount point's Name.
    /// Objects are collected first and destroyed afterwards, so the array is not changed while it
    /// is being searched. DestroyImmediate is used because this runs outside play mode.
    /// </summary>
    public void RemoveCharacterSlots(GameObject character, bool showDebug = true)
    {
        // By default GetComponentsInChildren returns active objects only, so inactive slots are
        // not found or removed.
        Transform[] allChildrenTransforms = character.GetComponentsInChildren<Transform>();
        List<GameObject> toDelete = new List<GameObject>();

        foreach (CharacterSlot mountPoint in this.CharacterMountPoints)
        {
            foreach (Transform child in allChildrenTransforms)
            {
                if (child.name.Equals(mountPoint.Name))
                {
                    toDelete.Add(child.gameObject);
                    break;
                }
            }
        }
        int deleted = toDelete.Count;
        foreach (GameObject del in toDelete)
        {
            DestroyImmediate(del);
        }
        if (showDebug)
        {
            DebugController.Log("Removed "+deleted+" slots form the character!");
        }
    }

    /// <summary>
    /// Slots are recognised only by a name prefix, regardless of what CharacterMountPoints holds.
    /// "MountHat" qualifies, but "HatMount" does not. Each found slot is then merged into the list.
    /// </summary>
    public void SaveCharacterSlotSettings(GameObject character, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        Transform[] allChildrenTransforms = character.GetComponentsInChildren<Transform>();
        
        //find all our 'slots'
        List<GameObject> foundSlots = new List<GameObject>(); 
        foreach (Transform child in allChildrenTransforms)
        {
            if (child.gameObject.name.StartsWith("Slot") || child.gameObject.name.StartsWith("Mount"))
            {
                foundSlots.Add(child.gameObject);
            }
        }

        foreach (GameObject foundSlot in foundSlots)
        {
            AddOrAlterSlotSettings(foundSlot, characterTyp, evolution);
        }
    }

    /// <summary>
    /// Works down three levels (slot by name, then character type, then evolution) and updates the
    /// transforms where all three exist. Otherwise it creates the first missing level together with
    /// everything below it. The values stored are always the slot's local position, Euler angles
    /// and scale.
    /// </summary>
    private void AddOrAlterSlotSettings(GameObject mountPoint, Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        CharacterSlot characterMountPointListEntry = CharacterMountPointListHasEntry(mountPoint);
        //check if we already got the entry
        if (characterMountPointListEntry != null)
        {
            CharacterSlotSettings characterSlotSetting = GetCharacterSlotSettings(characterTyp, characterMountPointListEntry);
            if (characterSlotSetting != null)
            {
                CharacterSlotTransforms charactersEvoTransforms = GetCharacterEvoTransforms(evolution, characterSlotSetting);

                if (charactersEvoTransforms != null)
                {
                    // An existing evolution entry is overwritten in place, so saving again for the
                    // same evolution replaces the earlier pose.
                    charactersEvoTransforms.RelativePosition = mountPoint.transform.localPosition;
                    charactersEvoTransforms.RelativeRotation = mountPoint.transform.localEulerAngles;
                    charactersEvoTransforms.Scale = mountPoint.transform.localScale;
                }
                else
                {
                    characterSlotSetting.Evolutions.Add(new CharacterSlotTransforms()
                                                        {
                                                            Evolution = evolution,
                                                            Name = evolution.ToString(),
                                                            RelativePosition = mountPoint.transform.localPosition,
                                                            RelativeRotation = mountPoint.transform.localEulerAngles,
                                                            Scale = mountPoint.transform.localScale,
                                                        });
                }
            }
            else
            {
                // The slot is known but not for this character, so a character entry holding one
                // evolution is added to it.
                CharacterSlotSettings newCharSettings = new CharacterSlotSettings();
                
                newCharSettings.Evolutions = new List<CharacterSlotTransforms>();

                newCharSettings.Name = characterTyp.ToString();
                newCharSettings.CharacterTyp = characterTyp;

                //create Evolution entry
                CharacterSlotTransforms newEvoTransforms = new CharacterSlotTransforms();
                newEvoTransforms.Evolution = evolution;
                newEvoTransforms.Name = evolution.ToString();
                newEvoTransforms.RelativePosition = mountPoint.transform.localPosition;
                newEvoTransforms.RelativeRotation = mountPoint.transform.localEulerAngles;
                newEvoTransforms.Scale = mountPoint.transform.localScale;

                //add it
                newCharSettings.Evolutions.Add(newEvoTransforms);
                //add the character-settings to the existing card
                characterMountPointListEntry.CharacterList.Add(newCharSettings);
            }
        }
        else
        {
            //create card, create entry & save to card
            CharacterSlot newEntry = new CharacterSlot();
            newEntry.Name = mountPoint.name;
            // The parent's name becomes the bone name that AddCharacterSlots later searches for.
            newEntry.ParentBoneName = mountPoint.transform.parent.name;
            newEntry.Tag = mountPoint.tag;
            newEntry.CharacterList = new List<CharacterSlotSettings>();

            //create character
            CharacterSlotSettings characterSettings = new CharacterSlotSettings();
            characterSettings.CharacterTyp = characterTyp;
            characterSettings.Evolutions = new List<CharacterSlotTransforms>();

            //create Evolution entry
            characterSettings.Evolutions.Add(new CharacterSlotTransforms()
                                             {
                                                 Evolution = evolution,
                                                 Name = evolution.ToString(),
                                                 RelativePosition = mountPoint.transform.localPosition,
                                                 RelativeRotation = mountPoint.transform.localEulerAngles,
                                                 Scale = mountPoint.transform.localScale,
                                             });

            // The character entry takes the same enum-text name as in the other creation branch.
            characterSettings.Name = characterTyp.ToString();

            //add character to char-list
            newEntry.CharacterList.Add(characterSettings);

            //add to list
            this.CharacterMountPoints.Add(newEntry);
        }
    }

    #region Helper

    /// <summary>
    /// Returns the transform settings for an given evolution or null
    /// </summary>
    /// <param name="evolution"></param>
    /// <param name="characterSlotSetting"></param>
    /// <returns></returns>
    private CharacterSlotTransforms GetCharacterEvoTransforms(Evolution evolution, CharacterSlotSettings characterSlotSetting)
    {
        foreach (CharacterSlotTransforms evoTransforms in characterSlotSetting.Evolutions)
        {
            if (evoTransforms.Evolution == evolution)
            {
                return evoTransforms;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the CharacterSettings for an given character or null
    /// </summary>
    /// <param name="characterTyp"></param>
    /// <param name="characterSlot"></param>
    /// <returns></returns>
    private CharacterSlotSettings GetCharacterSlotSettings(Enums.CharacterTyp characterTyp, CharacterSlot characterSlot)
    {
        foreach (CharacterSlotSettings charSettings in characterSlot.CharacterList)
        {
            if (charSettings.CharacterTyp == characterTyp)
            {
                return charSettings;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the CharacterMountPoint for an given mountpoint-name or null
    /// </summary>
    /// <param name="mountPoint"></param>
    /// <returns></returns>
    private CharacterSlot CharacterMountPointListHasEntry(GameObject mountPoint)
    {
        if (this.CharacterMountPoints.Count == 0)
        {
            return null;
        }

        foreach (CharacterSlot characterSlot in this.CharacterMountPoints)
        {
            // the 'name' property is uniqe
            if (characterSlot.Name.Equals(mountPoint.name))
            {
                return characterSlot;
            }
        }
        return null;
    }

    #endregion

    #endregion

    #region Static Helper

    /// <summary>
    /// Add one collider to the given bone, with the set properties
    /// </summary>
    /// <param name="bone"></param>
    /// <param name="settings"></param>
    private static void AddCapsuleCollider(Transform bone, CapsuleColliderSettings settings)
    {
        // AddComponent always adds a further collider, even when the bone already has one.
        CapsuleCollider newCollider = bone.gameObject.AddComponent<CapsuleCollider>();

        newCollider.center = settings.Center; 
        newCollider.radius = settings.Radius;
        newCollider.height = settings.Height;
        // The enum is cast to Unity's direction index, and Save casts it back, so a saved value
        // comes out unchanged.
        newCollider.direction = (int)settings.AxisDirection;
        
        // Unity throws when the tag is not defined in the project's tag list, and the collider
        // above is already added by then.
        bone.tag = settings.TransformTag; // 'Head','Left Arm','Right Arm','Right Leg'
    }

    /// <summary>
    /// Add a Box collider to the given bone, with a set of settings
    /// </summary>
    /// <param name="bone"></param>
    /// <param name="settings"></param>
    private static void AddBoxCollider(Transform bone, BoxColliderSettings settings)
    {
        BoxCollider newCollider = bone.gameObject.AddComponent<BoxCollider>();
        newCollider.center = settings.Center;
        // Only center and size are stored for a box, so every other collider property keeps its
        // default.
        newCollider.size = settings.Size;
        
        bone.tag = settings.TransformTag; //'Left Leg', 'Right Leg'
    }

    #endregion
}
