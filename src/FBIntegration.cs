using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine;

/// <summary>
/// The friend list and profile fields are static, so every instance of this component shares one
/// copy of them.
/// </summary>
public class FBIntegration : MonoBehaviour
{
    /// <summary>
    /// The player's profileImage.
    /// </summary>
    public GameObject profileImage;

    /// <summary>
    /// The login button game object.
    /// </summary>
    public GameObject loginButton;

    /// <summary>
    /// The logout button game object.
    /// </summary>
    public GameObject logoutButton;

    /// <summary>
    /// The no image sprite used when a player signs out.
    /// </summary>               
    public Sprite noImage;

    private static List<object> friends = null;

    private static Dictionary<string, string> profile = null;
}
