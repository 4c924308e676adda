/*
 * Detects short left–right patterns of horizontal joystick arrows and runs a matching timed
 * effect. Each arrow code reported by JoystickColorHandler is fed to three sequence trackers, each
 * with a 0.6 second window. When one completes, any effect still running is ended, the countdown
 * is reset and the new one becomes current. While an effect runs, Update calls its start hook on
 * every frame and its end hook once, when the countdown falls below zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class SequenceManager : MonoBehaviour
{
    //This class checks the buttons of the joystick and activates the sequence if it is compeleted correctly 
    private class JoystickSequence
    {
        private HorizontalArrow.Code[] codeSequence;
        private HorizontalArrow.Code currentCode;
        /// <summary>
        /// The index of the next expected code; 0 means no attempt is in progress.
        /// </summary>
        private int progress = 0;
        private float interval;
        private float sequenceStartedTime = 0.0f;
        private bool sequenceCompleted = false;

        public JoystickSequence(HorizontalArrow.Code[] sequence, float interval)
        {
            codeSequence = sequence;
            currentCode = codeSequence[0];
            this.interval = interval;
        }

        /// <summary>
        /// A code that doesn't match is ignored and does not reset progress. An attempt that runs
        /// past the interval starts again, and the code that arrives late is checked as a new first
        /// step. Example, with L1,R1,L1 and a 0.6 second interval: L1 at t=0, R1 at 0.2 and L1 at
        /// 0.4 complete the sequence. If the last L1 arrives at 0.7 instead, it only restarts
        /// progress at 1.
        /// </summary>
        public void UpdateProgress(HorizontalArrow.Code code)
        {
            if (progress == 0)
            {
                sequenceStartedTime = Time.time;
                // Because completion sets progress back to 0, the completed flag is cleared by the
                // next code; it reads true only right after the call that completed the sequence.
                sequenceCompleted = false;
            }
            if (Time.time - sequenceStartedTime > interval)
            {
                progress = 0;
                currentCode = codeSequence[0];
                sequenceStartedTime = Time.time;
                sequenceCompleted = false;
            }

            if (code == currentCode)
            {
                progress++;
                if (progress < codeSequence.Length)
                {
                    currentCode = codeSequence[progress];
                }
                else
                {
                    progress = 0;
                    currentCode = codeSequence[0];
                    sequenceCompleted = true;
                }
            }
        }
        /// <summary>
        /// These hooks do nothing here; the subclasses put their effects in them.
        /// </summary>
        public virtual void OnSequenceFinished()
        {
        }
        public virtual void OnSequenceFunctionalityEnd()
        {
        }
        public bool IsSequenceCompleted()
        {
            return sequenceCompleted;
        }
    }
    private class LeftBarrelRollSequence : JoystickSequence
    {
        public LeftBarrelRollSequence(HorizontalArrow.Code[] sequence, float interval) : base(sequence, interval) 
        {
        }
        public override void OnSequenceFinished()
        {
            GameManager.manager.GetVehicle().StopMoving();
            GameManager.manager.GetVehicle().SlideToLeft();
        }

        public override void OnSequenceFunctionalityEnd()
        {
            GameManager.manager.GetVehicle().StartMoving();
        }
    }
    private class RightBarrelRollSequence : JoystickSequence
    {
        public RightBarrelRollSequence(HorizontalArrow.Code[] sequence, float interval) : base(sequence, interval) 
        {
        }
        public override void OnSequenceFinished()
        {
            GameManager.manager.GetVehicle().StopMoving();
            GameManager.manager.GetVehicle().SlideToRight();
        }

        public override void OnSequenceFunctionalityEnd()
        {
            GameManager.manager.GetVehicle().StartMoving();
        }
    }
    private class TurboSequence : JoystickSequence
    {
        /// <summary>
        /// -1 means no speed has been saved yet. OnSequenceFinished is called on every frame, so
        /// only the first call stores the real speed, and the end hook sets the marker back.
        /// </summary>
        float originalMovementSpeed = -1;

        public TurboSequence(HorizontalArrow.Code[] sequence, float interval) : base(sequence, interval)
        {
        }

        public override void OnSequenceFinished()
        {
            if (originalMovementSpeed < 0) originalMovementSpeed = GameManager.manager.GetVehicle().GetCurrentMoveSpeed();
            GameManager.manager.GetVehicle().DenyRotating();
            GameManager.manager.GetVehicle().SetCurrentMoveSpeed(10.0f);
        }

        public override void OnSequenceFunctionalityEnd()
        {
            GameManager.manager.GetVehicle().EnableRotating();
            GameManager.manager.GetVehicle().SetCurrentMoveSpeed(originalMovementSpeed);
            originalMovementSpeed = -1;
        }
    }

    List<JoystickSequence> sequenceList;

    /// <summary>
    /// Passed by value to the constructors as their matching window and then reused as the
    /// countdown of the running effect.
    /// </summary>
    float sequenceTime = 0.6f;
    int currentSeq = 0;
    bool sequenceRunning = false;
    // Use this for initialization
    void Start()
    {
        HorizontalArrow.Code[] LeftArrowCode = {  HorizontalArrow.Code.L1, HorizontalArrow.Code.R1, HorizontalArrow.Code.L1 };
        HorizontalArrow.Code[] rightArrowCode = { HorizontalArrow.Code.R1, HorizontalArrow.Code.L1, HorizontalArrow.Code.R1 };
        // The turbo pattern begins with the left-roll pattern, and L1,R1,L1,R1 also completes the
        // right-roll pattern on its fourth code.
        HorizontalArrow.Code[] turboArrowCode = { HorizontalArrow.Code.L1, HorizontalArrow.Code.R1, HorizontalArrow.Code.L1, HorizontalArrow.Code.R1};
        sequenceList = new List<JoystickSequence>();
        sequenceList.Add(new LeftBarrelRollSequence(LeftArrowCode, sequenceTime));
        sequenceList.Add(new RightBarrelRollSequence(rightArrowCode, sequenceTime));
        sequenceList.Add(new TurboSequence(turboArrowCode, sequenceTime));


    }
    void Update()
    {
        if (sequenceRunning)
        {
            sequenceTime -= Time.deltaTime;
            sequenceList[currentSeq].OnSequenceFinished();

            if(sequenceTime < 0)
            {
                sequenceRunning = false;
                sequenceList[currentSeq].OnSequenceFunctionalityEnd();
            }
        }
        
    }

    public void UpdateSequences(HorizontalArrow.Code code)
    {
        if(sequenceList.Count > 0)
        {
            // When one code completes more than one sequence, the later list entry wins and the
            // earlier one's end hook runs first. Example: for L1,R1,L1,R1 within the window, the
            // third code starts the left roll. On the fourth code the right roll starts, then
            // turbo ends it and becomes current.
            for (int i = 0; i < sequenceList.Count; i++)
            {
                sequenceList[i].UpdateProgress(code);

                if (sequenceList[i].IsSequenceCompleted())
                {
                    if (sequenceRunning) sequenceList[currentSeq].OnSequenceFunctionalityEnd();
                    // The countdown restarts from the literal value.
                    sequenceTime = 0.6f;
                    currentSeq = i;
                    sequenceRunning = true;
                }
            }
        }
      
    }

}
