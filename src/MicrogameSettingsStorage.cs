/*
 * Holds a microgame scene's music, background color and instruction, which the handler reads.
 */
using UnityEngine;

public class MicrogameSettingsStorage : MonoBehaviour
{
    public AudioClip music;
    public Color backgroundColor;
    public string instruction;
}
