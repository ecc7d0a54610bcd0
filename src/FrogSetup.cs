/*
 * Editor-facing component whose methods act on the Character object through the
 * FrogColliderInitializer on the same GameObject, fetched on every call. Add methods first remove
 * what they are about to create, so repeated runs do not stack duplicates. Save methods stop when
 * Character is missing or Evolution is None, so nothing is stored under those keys. It can also
 * give every collider's object a kinematic rigidbody, and it attaches FrogShaderDelegator and
 * CharacterEventHandler when they are absent.
 */
using UnityEngine;
using UnityEditor;
using UnityEditorInternal;
using Object = UnityEngine.Object;

/// <summary>
/// Creates a character for the prefab
/// </summary>
public class FrogSetup : MonoBehaviour {

    #region Public Properties

    public GameObject Character;
    public GameObject MountPointPrefab;
    public Enums.CharacterTyp CharacterTyp;
    public Evolution Evolution;
        

    #endregion

    #region Colliders & Tags

    public void SaveColliderAndTagSettings()
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to Save Character-Collider&Tag-Settings, there is no CharacterPrefab set!");
            return;
        }

        if (this.Evolution == Evolution.None)
        {
            Debug.LogError("Unable to Save Character-Collider&Tag-Settings, there is no Evolution set!");
            return;
        }

        FrogColliderInitializer frogColliderInitializer = gameObject.GetComponent<FrogColliderInitializer>();
        frogColliderInitializer.SaveCollidersAndTags(Character, this.CharacterTyp, this.Evolution);
    }

    public void AddCollidersAndTags()
    {
        // Removes every collider under Character, including any not made from stored settings,
        // before rebuilding from the stored entry.
        this.RemoveColliders(false);
        FrogColliderInitializer frogColliderInitializer = gameObject.GetComponent<FrogColliderInitializer>();
        frogColliderInitializer.AddCollidersAndTags(Character, this.CharacterTyp, this.Evolution);
    }

    public void RemoveColliders(bool showDebug = true)
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to Remove Colliders, no CharacterPrefab is set!");
            return;
        }

        // Includes the root object and, by default, active objects only.
        Collider[] allColliders = this.Character.GetComponentsInChildren<Collider>();
        int colliderCount = allColliders.Length;
        foreach (Collider coll in allColliders)
        {
            DestroyImmediate(coll);
        }

        if (showDebug)
        {
            DebugController.Log("Destroyed " + colliderCount + " colliders!");
        }
    }

    public void AddKinematicRigidbodys()
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to add kinematic Rigidbodys, there is no CharacterPrefab set!");
            return;
        }

        // Existing rigidbodies are cleared first so that each object can take a fresh one.
        this.RemoveRigidbodys(false);

        Collider[] allColliders = this.Character.GetComponentsInChildren<Collider>();
        int collidersCount = allColliders.Length;

        foreach (Collider coll in allColliders)
        {
            // Unity allows one Rigidbody per GameObject, and AddComponent returns null when one is
            // already there. An object carrying two colliders therefore gets one body and reaches
            // the error branch once.
            Rigidbody rigBody = coll.transform.gameObject.AddComponent<Rigidbody>();
            if (rigBody != null)
            {
                // A kinematic body without gravity moves only with its transform, not through
                // physics forces.
                rigBody.isKinematic = true;
                rigBody.useGravity = false;    
            } 
            else
            {
                Debug.LogError("Unable to add a kinematic Rigidbody to " + coll.transform.gameObject.name);
            }
            
        }

        DebugController.Log("Added " + collidersCount + " kinematic Rigidbodys!");
    }

    public void RemoveRigidbodys(bool showDebug = true)
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to remove Rigidbodys, there is no CharacterPrefab set!");
            return;
        }

        Rigidbody[] allRigidbodys = this.Character.GetComponentsInChildren<Rigidbody>();
        int rigBodyCount = allRigidbodys.Length;
        foreach (Rigidbody rigBody in allRigidbodys)
        {
            DestroyImmediate(rigBody);
        }

        if (showDebug)
        {
            DebugController.Log("Removed " + rigBodyCount + " Rigidbodys");
        }
    }

    #endregion

    #region CharacterSlots

    public void SaveCharacterSlotSettings()
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to Save CharacterSlots-Settings, there is no CharacterPrefab set!");
            return;
        }

        // The same guards as the collider save apply, because slot entries are keyed by evolution
        // too.
        if (this.Evolution == Evolution.None)
        {
            Debug.LogError("Unable to Save CharacterSlots-Settings, there is no Evolution set!");
            return;
        }

        FrogColliderInitializer frogColliderInitializer = gameObject.GetComponent<FrogColliderInitializer>();
        frogColliderInitializer.SaveCharacterSlotSettings(Character, this.CharacterTyp, this.Evolution);
    }

    public void AddCharacterSlots()
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to add CharacterSlots, there is no CharacterPrefab set!");
            return;
        }

        // Existing slots are removed first, matched by the mount point names, so that adding again
        // does not duplicate them.
        this.RemoveCharacterSlots(false);

        FrogColliderInitializer frogColliderInitializer = gameObject.GetComponent<FrogColliderInitializer>();
        frogColliderInitializer.AddCharacterSlots(Character, this.MountPointPrefab, this.CharacterTyp, this.Evolution);
    }

    public void RemoveCharacterSlots(bool showDebug = true)
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to remove CharacterSlots, there is no CharacterPrefab set!");
            return;
        }

        FrogColliderInitializer frogColliderInitializer = gameObject.GetComponent<FrogColliderInitializer>();
        frogColliderInitializer.RemoveCharacterSlots(Character, showDebug);
    }

    #endregion

    #region Scripts

    public void AddScripts()
    {
        if (this.Character == null)
        {
            Debug.LogError("Unable to add Scripts, there is no CharacterPrefab set!");
            return;
        }
        // FrogshaderDelegator
        FrogShaderDelegator frogShaderDelegator = Character.GetComponentInChildren<FrogShaderDelegator>();
        if (frogShaderDelegator == null)
        {
            // The shader delegator goes on the object of the first SkinnedMeshRenderer found under
            // Character.
            SkinnedMeshRenderer skinnedMeshRenderer = Character.GetComponentInChildren<SkinnedMeshRenderer>();
            skinnedMeshRenderer.gameObject.AddComponent<FrogShaderDelegator>();
        }
        else
        {
            DebugController.LogWarning("FrogShaderDelegator-Component already present on '"+frogShaderDelegator.gameObject.name+"', nothing to add!");
        }

        // characterEventhandler
        CharacterEventHandler characterEventHandler = Character.GetComponentInChildren<CharacterEventHandler>();
        // The search covers all children, so a handler anywhere below Character stops a second one
        // from being added to the root.
        if (characterEventHandler == null)
        {
            Character.AddComponent<CharacterEventHandler>();
        }
        else
        {
            DebugController.LogWarning("CharacterEventHandler-Component already present on '" + Character.name + "', nothing to add!");
        }
    }

    #endregion
}
