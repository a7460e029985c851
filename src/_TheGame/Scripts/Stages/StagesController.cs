/*
 * Advances a stage counter, stored in the shared game parameters, from 0 up to 6 as score
 * thresholds are crossed. Condition i decides the move from stage i to i + 1. Each SetStage call
 * chains through as many met conditions in a row as it can and never lowers the stage.
 */
using System;

namespace _TheGame.Scripts.Stages
{
    public class StagesController
    {
        private readonly GameParameters gameParameters;
        private const int LastStage = 6;
        private readonly Func<int, bool>[] stagesConditions = new Func<int, bool>[LastStage];
        
        public StagesController(GameParameters gameParameters)
        {
            this.gameParameters = gameParameters;
            
            stagesConditions[0] = Stage1ConditionIsFulfilled;
            stagesConditions[1] = Stage2ConditionIsFulfilled;
            stagesConditions[2] = Stage3ConditionIsFulfilled;
            stagesConditions[3] = Stage4ConditionIsFulfilled;
            stagesConditions[4] = Stage5ConditionIsFulfilled;
            stagesConditions[5] = Stage6ConditionIsFulfilled;
        }   

        private int Stage
        {
            get => gameParameters.CurrentStage.Value;
            set => gameParameters.CurrentStage.Value = value;
        }

        public void InitializeStage()
        {
            Stage = 0;
            // Starts from 0 and checks a score of 0, so the reset lands on stage 1 if the player
            // has already upgraded.
            SetStage(0);
        }

        public void SetStage(int currentScore)
        {
            if (Stage >= LastStage)
            {
                return;
            }

            // Example: from stage 0 with a score of 1200, conditions 0 (≥ 10), 1 (> 50) and 2 (>
            // 1000) hold, giving stage 3. Condition 3 (> 5000) fails and stops the loop.
            for (int stage = Stage; stage < LastStage; stage++)
            {
                if (stagesConditions[stage](currentScore))
                {
                    Stage++;
                }
                else
                {
                    break;
                }
            }
        }
        
        private bool Stage1ConditionIsFulfilled(int currentScore)
        {
            // The first stage is also reached by any upgrade, whatever the score. The later
            // thresholds use strictly greater-than.
            return currentScore >= 10 || gameParameters.PlayerDidUpgrade();
        }
        
        private bool Stage2ConditionIsFulfilled(int currentScore)
        {
            return currentScore > 50;
        }
        
        private bool Stage3ConditionIsFulfilled(int currentScore)
        {
            return currentScore > 1000;
        }
        
        private bool Stage4ConditionIsFulfilled(int currentScore)
        {
            return currentScore > 5000;
        }
        
        private bool Stage5ConditionIsFulfilled(int currentScore)
        {
            return currentScore > 20000;
        }
        
        private bool Stage6ConditionIsFulfilled(int currentScore)
        {
            return currentScore > 100000;
        }
    }
}
