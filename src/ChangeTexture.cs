/*
 * Puts the assigned texture on this object's material at start.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour

{
    public Texture texture;
    // Use this for initialization
    void Start()
    {
        GetComponent<Renderer>().material.mainTexture = texture;
    }
}
