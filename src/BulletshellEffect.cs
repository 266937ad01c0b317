/*
 * Every frame, recolors the bullet-shell particles from DynamicData.bulletColor and scales their
 * simulation speed by bulletShellSpeed.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class BulletshellEffect : MonoBehaviour {
  
    [SerializeField]
    private GameObject bulletShell;
    
    [SerializeField]
    private Color[] colors;
    
    private ParticleSystem particle;
    private ParticleSystem.MainModule settings;
    
    void Start () {
        particle = bulletShell.GetComponent<ParticleSystem>();
    }
	
    void Update () {
        settings = particle.main;
        // bulletColor must be a valid index into colors.
        settings.startColor = new ParticleSystem.MinMaxGradient(colors[DynamicData.Instance.bulletColor]);
        settings.simulationSpeed = 1f * DynamicData.Instance.bulletShellSpeed;
    }
}
