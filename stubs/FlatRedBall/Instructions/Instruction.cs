// Stand-in for the FlatRedBall engine: Instruction, an action queued to run once the engine time
// (TimeManager.CurrentTime) reaches TimeToExecute.
namespace FlatRedBall.Instructions
{
    public abstract class Instruction
    {
        /// <summary>Engine time, in seconds, at which the instruction runs.</summary>
        public double TimeToExecute { get; set; }

        public abstract void Execute();
    }
}
