/*
 * Turns emission of the child particle systems on when they are near the main camera and off when
 * farther, checking at most 30 systems per frame in rotating batches so large sets cost a bounded
 * amount each frame.
 */
using UnityEngine;

public class ParticleSystemManager : MonoBehaviour
{
	private ParticleSystem[]	mParticleSystems;

	// Distance to active particles
	public float				mParticleActiveDistanceSqrd = 100f;
	private int					mUpdateParticlesPerFrameMax = 30;
	private int					mUpdateParticlesFramesTotal;
	private int					mFramesCount;

	private void Awake( )
	{
		mParticleSystems = GetComponentsInChildren<ParticleSystem>();

		if ( mParticleSystems == null || mParticleSystems.Length == 0 )
		{
			enabled = false;
			return;
		}
        
        // Frames needed for one sweep: 65 systems give 65 / 30 + 1 = 3, while 60 also give 3, with
        // the third batch empty.
        mUpdateParticlesFramesTotal = mParticleSystems.Length > mUpdateParticlesPerFrameMax ?
            mParticleSystems.Length / mUpdateParticlesPerFrameMax + 1 : 1;
	}

	// Update is called once per frame
	void Update () 
	{
        ++mFramesCount;
        var startId = (mFramesCount - 1) * mUpdateParticlesPerFrameMax;
        var endId = (mFramesCount) * mUpdateParticlesPerFrameMax;
        endId = endId > mParticleSystems.Length ? mParticleSystems.Length : endId;

        for (int i = startId; i < endId; ++i)
        {
            // Squared distance avoids a square root; the default 100 means a radius of 10 units.
            if ((mParticleSystems[i].transform.position - Camera.main.transform.position).sqrMagnitude < mParticleActiveDistanceSqrd)
            {
                if ( !mParticleSystems[ i ].emission.enabled )
                    mParticleSystems[ i ].enableEmission = true;
            }
            else if (mParticleSystems[i].emission.enabled)
            {
                mParticleSystems[ i ].enableEmission = false;
            }
        }
        // After the last batch the counter wraps to 0, and the next frame starts again at index 0.
        mFramesCount = mFramesCount == mUpdateParticlesFramesTotal ? 0 : mFramesCount;
	}



}
