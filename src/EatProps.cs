/*
 * Every frame, recolors the prop particles from DynamicData.propColor, which must be a valid index
 * into colors.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class EatProps : MonoBehaviour {
  
    [SerializeField]
    private GameObject propShell;
    
    [SerializeField]
    private Color[] colors;
    
    private ParticleSystem particle;
    private ParticleSystem.MainModule settings;
    
    void Start () {
        particle = propShell.GetComponent<ParticleSystem>();
    }
	
    void Update () {
        settings = particle.main;
        settings.startColor = new ParticleSystem.MinMaxGradient(colors[DynamicData.Instance.propColor]);
    }
}
