/*
 * Each frame, fades the alpha of the attached ParticleSystem's start color. It rises toward 1
 * while IsUse is true and falls toward 0 otherwise, at Speed alpha units per second.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSetEndColor : MonoBehaviour {
    ParticleSystem particle = null;

    public float Speed = 1;
    public bool IsUse = true;

    public ParticleSystem PARTICLE { get { return particle; } }

    void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

	// Update is called once per frame
	void Update () {
        if (particle == null)
            return;

        // A negative Speed is reset to 0, so only IsUse sets the direction of the fade.
        if (Speed < 0)
            Speed = 0;

        if (IsUse)
        {
            var col = particle.startColor;
            // At Speed 2 and 60 fps, alpha changes by about 0.033 per frame, so a fade from 0 to 1
            // takes half a second.
            col.a += Time.deltaTime * Speed;
            if (col.a > 1.0f)
                col.a = 1.0f;
            particle.startColor = col;
        }
        else
        {
            var col = particle.startColor;
            col.a -= Time.deltaTime * Speed;
            if (col.a < 0.0f)
                col.a = 0.0f;
            particle.startColor = col;
        }
	}
}
