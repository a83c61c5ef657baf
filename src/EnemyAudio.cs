/*
 * Holds an AudioSource set in the Inspector and a private clip field.
 */
using UnityEngine;

public class EnemyAudio : MonoBehaviour
{
    public AudioSource audioSource;
    private AudioClip enemySound;
}
