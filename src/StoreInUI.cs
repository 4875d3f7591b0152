/*
 * Keeps private slots for one Sequence, one Program and an index for each.
 */
namespace RenriRio
{
	public class StoreInUI
	{
		private Sequence mHoldSequence;
		private int mSequenceIndex;
		private Program mHoldProgram;
		private int mProgramIndex;

		public StoreInUI()
		{

		}
	}
}
