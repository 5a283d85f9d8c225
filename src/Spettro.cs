using System.Collections.Generic;
using UnityEngine;

public class Spettro : MonoBehaviour
{
    public AudioSource audioSource;
    public RectTransform[] visualizer;
    public List<float> samples= new List<float>();

    /// <summary>
    /// Questo metodo rappresenta graficamente la traccia audio.
    /// Utilizza un array "visualizer" che possiede le dimensioni desiderate dello spettro.
    /// </summary>
    public void DrawTrack()
    {
        if (audioSource == null)
            return;

        if (audioSource.clip == null)
            return;
        
        // Number of samples between bars, e.g. 44100 samples over 20 bars gives one bar every 2205
        // samples.
        int minNofSamples = audioSource.clip.samples / visualizer.Length;
        float[] rNodes = new float[audioSource.clip.samples];

        audioSource.clip.GetData(rNodes, 0);

        for (int i = 0; i < visualizer.Length; i++)
        {
            samples.Add(rNodes[minNofSamples * i]);
            // Amplitude times five, clamped to 0.025–1, e.g. 0.1 gives 0.5.
            float nScale = Mathf.Clamp(Mathf.Abs(rNodes[minNofSamples * i])*5, 0.025f, 1f);
            
            // Scales the current height, so calling DrawTrack again shrinks the bars further.
            visualizer[i].SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, visualizer[i].sizeDelta.y * nScale);

        }
    }

}
