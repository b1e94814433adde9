/*
 * Shows the character, knife and box items named in a CharacterProfile and hides the others, moves
 * the character together with the camera, and switches the hammer controller on or off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterControl : MonoBehaviour
{
    public HammerController m_hammer;
    [HideInInspector] public Item[] m_characters;
    [HideInInspector] public Item[] m_knives;
    [HideInInspector] public Item[] m_boxes;

    [System.Serializable]
    public class Item
    {
        public string name;
        public GameObject gameObject;
        public GameObject mask;
    }

    public void SetProfile(CharacterProfile profile)
    {
        ActivateItem(m_characters, profile.Character);
        ActivateItem(m_knives, profile.Knife);
        ActivateItem(m_boxes, profile.Box);
    }

    public void TeleportTo(Vector3 position)
    {
        this.transform.position = position;

        var cam = GameObject.Find("Main Camera");
        // The camera is looked up by name on every call and takes the new x and y with a fixed z
        // of -12.
        cam.transform.position = new Vector3(position.x, position.y, -12f);
    }

    /// <summary>
    /// Every item whose name equals the given name is shown, masks included, and every other item
    /// is hidden. A name that matches nothing hides them all. Null entries are logged and skipped,
    /// and an item without a gameObject or mask simply skips that part.
    /// </summary>
    internal static void ActivateItem(Item[] items, string name)
    {
        foreach (var item in items)
        {
            if (item == null)
            {
                Debug.LogErrorFormat("Null item at character at " + SceneManager.GetActiveScene().name);
                continue;
            }
            if (item.gameObject)
            {
                item.gameObject.SetActive(item.name == name);
            }
            if (item.mask)
            {
                item.mask.SetActive(item.name == name);
            }
        }
    }

    public void ActivateController()
    {
        if (m_hammer == null)
        {
            Debug.LogErrorFormat("Null hammer at " + SceneManager.GetActiveScene().name);
        }
        m_hammer.enabled = true;
    }

    public void DeactivateController()
    {

        if (m_hammer == null)
        {
            Debug.LogErrorFormat("Null hammer at " + SceneManager.GetActiveScene().name);
        }
        m_hammer.enabled = false;
    }
}
