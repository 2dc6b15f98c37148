// Stand-in for the FlatRedBall engine: InstructionList, the queue of instructions waiting for
// their time. InstructionManager runs the due ones each frame.
using System.Collections.Generic;

namespace FlatRedBall.Instructions
{
    public class InstructionList : List<Instruction>
    {
        /// <summary>
        /// Removes and runs, earliest first, every instruction whose TimeToExecute is at or
        /// before currentTime. Instructions added by those that run are run too if already due.
        /// </summary>
        public void ExecuteDue(double currentTime)
        {
            while (true)
            {
                int earliest = -1;
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].TimeToExecute <= currentTime &&
                        (earliest == -1 || this[i].TimeToExecute < this[earliest].TimeToExecute))
                    {
                        earliest = i;
                    }
                }
                if (earliest == -1)
                {
                    return;
                }
                Instruction instruction = this[earliest];
                RemoveAt(earliest);
                instruction.Execute();
            }
        }
    }
}
