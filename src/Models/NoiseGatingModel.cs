/*
 * Holds one noise gate's settings as Serializable properties; each setter stores its value and
 * then calls the inherited OnPropertyChanged with the property's name.
 */
using System;

namespace BlankApp.Models
{
    [Serializable]
    public class NoiseGatingModel:BaseModel
    {
        public NoiseGatingModel() 
        {
            
        }

        /// <summary>
        /// These fields have no initialisers, so ByPass starts false and StartLevelVal and
        /// StartTime start at zero.
        /// </summary>
        private bool byPass;
        private float startLevelVal;
        private int startTime;

        public bool ByPass
        {
            get { return byPass; }
            set
            {
                byPass = value;
                OnPropertyChanged(nameof(ByPass));
            }
        }

        /// <summary>
        /// Starts at 8, so a new gate reports 8 here before any assignment.
        /// </summary>
        private int noiseGatingVol= 8;
        public int NoiseGatingVol
        {
            get { return noiseGatingVol; }
            set
            {
                noiseGatingVol = value;
                OnPropertyChanged(nameof(NoiseGatingVol));
            }
        }
        public float StartLevelVal
        {
            get { return startLevelVal; }
            set
            {
                startLevelVal = value;
                OnPropertyChanged(nameof(StartLevelVal));
            }
        }

        public int StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                OnPropertyChanged(nameof(StartTime));
            }
        }


        /// <summary>
        /// The release time starts at 50, while StartTime starts at zero.
        /// </summary>
        private int realseTime= 50;
        public int RealseTime
        {
            get { return realseTime; }
            set
            {
                realseTime = value;
                OnPropertyChanged(nameof(RealseTime));
            }
        }

    }
}
