/*
 * Holds a click handler whose body is empty, so a click does nothing.
 */
using UnityEngine;

public class StoreButton : MonoBehaviour {

    public void onClick() {
    }





}
