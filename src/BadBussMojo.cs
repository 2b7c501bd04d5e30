/*
 * Distorts each stereo sample pair in up to three stages: a parabolic shaper mixed in by ModA, a
 * sine shaper mixed in by ModB, and a soft knee that bends samples above the positive threshold or
 * below the negative one. Sample reads only the coefficients cached by Init, so Init must run
 * first and again after any setting changes.
 */
using UnityEngine;

public class BadBussMojo : BaseSoundEffect
{
    const float LOG_2_DB 		= 8.685889f;	// 20 / ln( 10 )
    const float DB_2_LOG 		= 0.115129255f; // ln( 10 ) / 20;
    const float HALF_PI 		= 1.5707964f;

    [Range(-60.0f, 0.0f)]
    public float PositiveThresh_dB 				= 0.0f;
    [Range(-60.0f, 0.0f)]
    public float NegativeThresh_dB 				= 0.0f;
    [Range(0.0f, 6.0f)]
    public float PositiveKnee_dB 				= 0.0f;
    [Range(0.0f, 6.0f)]
    public float NegativeKnee_dB 				= 0.0f;
    [Range(1.0f, 2.0f)]
    public float PositiveNonlinearity 			= 1.0f;
    [Range(1.0f, 2.0f)]
    public float NegativeNonlinearity 			= 1.0f;
    [Range(0.0f, 100.0f)]
    public float ModA;
    [Range(0.0f, 100.0f)]
    public float ModB;

    // Private variables
    float pt, nt, pl, nl;
    float mixa, mixb, drivea, mixa1, drivea1, drivea2, mixb1;
    float pts, nts, ptt, ntt, ptsv, ntsv;
    float drive, wet0, wet1;
    float diff, mult;

    public override void Init() {
        pt	  = PositiveThresh_dB;
        nt	  = NegativeThresh_dB;
        pl	  = PositiveNonlinearity - 1;
        nl	  = NegativeNonlinearity - 1;
        mixa  = ModA / 100;
        mixb  = ModB / 100;
        // With drivea fixed at 1, drivea1 is 2 and drivea2 is 0.5, so the shaper is 2x(1 - |x|/2):
        // 0.5 maps to 0.75 and 1 maps to 1.
        drivea = 1;
        mixa1 = 1 - mixa;
        drivea1 = 1 / (1 - drivea / 2);
        drivea2 = drivea / 2;
        mixb1 = 1 - mixb;

        pts = PositiveKnee_dB;
        nts = NegativeKnee_dB;
        ptt = pt - pts;
        ntt = nt - nts;
        // Knee start as a linear amplitude: pt = -6 with a 3 dB knee gives ptt = -9 and ptsv ≈
        // 0.355, and ntsv is its negative mirror.
        ptsv = Mathf.Exp( ptt * DB_2_LOG );
        ntsv = -Mathf.Exp( ntt * DB_2_LOG );
    }
	
    protected override void Sample(ref float spl0, ref float spl1) {
        if (mixa > 0) {
            wet0 = drivea1 * spl0 * (1 - Mathf.Abs(spl0 * drivea2));
            wet1 = drivea1 * spl1 * (1 - Mathf.Abs(spl1 * drivea2));
            spl0 = mixa1 * spl0 + mixa * wet0;
            spl1 = mixa1 * spl1 + mixa * wet1;
        }

        if (mixb > 0) {
            wet0 = Mathf.Sin(spl0 * HALF_PI);
            wet1 = Mathf.Sin(spl1 * HALF_PI);
            spl0 = mixb1 * spl0 + mixb * wet0;
            spl1 = mixb1 * spl1 + mixb * wet1;
        }

        // Log of zero is -Infinity, but a zero sample fails both threshold tests below because
        // ptsv is above 0 and ntsv is below 0.
        float		spl0_dB = Mathf.Log( Mathf.Abs( spl0 ) ) * LOG_2_DB;
        float		spl1_dB = Mathf.Log( Mathf.Abs( spl1 ) ) * LOG_2_DB;

        if(spl0 > ptsv) {
            // diff is the depth into the knee, clamped to 0..pts, so the divisor runs from 1 up to
            // PositiveNonlinearity. Example: 0.5 (≈ -6 dB) with the knee above and nonlinearity 2
            // gives mult ≈ 0.99 and an output of about 0.428. A zero knee leaves the divisor at 1.
            diff = Mathf.Max( Mathf.Min( spl0_dB - ptt, pts ), 0.0f );
            if (pts == 0) {
                mult = 0;
            }
            else {
                mult = diff / pts;
            }
            spl0 = ptsv + (spl0 - ptsv) / (1 + pl * mult);
        }
        if(spl0 < ntsv) {
            diff = Mathf.Max( Mathf.Min( spl0_dB - ntt, nts ), 0.0f );
            if (nts == 0) {
                mult = 0;
            }
            else {
                mult = diff / nts;
            }
            spl0 = ntsv + (spl0 - ntsv) / (1 + nl * mult);
        }

        if(spl1 > ptsv) {
            diff = Mathf.Max( Mathf.Min( spl1_dB - ptt, pts ), 0.0f );
            if (pts == 0) {
                mult = 0;
            }
            else {
                mult = diff / pts;
            }
            spl1 = ptsv + (spl1 - ptsv) / (1 + pl * mult);
        }
        if(spl1 < ntsv) {
            diff = Mathf.Max( Mathf.Min( spl1_dB - ntt, nts ), 0.0f );
            if (nts == 0) {
                mult = 0;
            }
            else {
                mult = diff / nts;
            }
            spl1 = ntsv + (spl1 - ntsv) / (1 + nl * mult);
        }
    }
}
