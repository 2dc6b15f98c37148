/*
 * Groups tuning values for one wave-generation step: a weight budget, per-level float allowances,
 * wave count and spacing limits, and check thresholds.
 */
namespace IxnoVik.WaveGeneration
{
    public struct WaveStepParams
    {
        public int WeigthAllowed;
        public float Level_1_Allowed;
        public float Level_2_Allowed;
        public float Level_3_Allowed;

        public int NbSimultaneousWaves;
        public float MinTimeBetweenWaves;
        public float MaxTimeBetweenWaves;

        public int NbWavesBeforeCheck;
        public float TimeBeforeCheck;
        public float MaxWeightToGoNextStep;
    }
}
