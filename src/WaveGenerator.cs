/*
 * Declares a component holding a wave-generation method keyed by wave number.
 */
using UnityEngine;
public class WaveGenerator : MonoBehaviour {
    void GenerateWave(int waveNum) {
    }
}
