/*
 * Represents a named program as an ordered list of ProgSequence entries. getProgSequences hands
 * out a new list, while setProgSequences and the list-taking constructor store the caller's list
 * object itself. The copy constructor rebuilds every entry through ProgSequence's copy
 * constructor, and ToString returns the name.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRio
{
    public class Program
    {
        private string mName;
        private List<ProgSequence> mProgSequences = new List<ProgSequence>();

        public Program()
        {
            this.mName = "";
            this.mProgSequences = new List<ProgSequence>();
        }
        /// <summary>
        /// Leaves the list from the field initializer in place, so getProgSequences returns an
        /// empty list.
        /// </summary>
        public Program(string name)
        {
            this.mName = name;
        }
        public Program(string name, List<Sequence> sequences)
        {
            this.mName = name;
        }
        public Program(string name, List<ProgSequence> progSequences)
        {
            this.mName = name;
            this.mProgSequences = progSequences;
        }
        /// <summary>
        /// Reads the private fields of the source directly; the copy's list and entries are new
        /// objects, so later changes to the source's list do not reach the copy.
        /// </summary>
        public Program(Program original)
        {
            this.mName = original.mName;
            this.mProgSequences = original.mProgSequences.Select(x => new ProgSequence(x)).ToList();
        }
        public string getName()
        {
            return mName;
        }

        public List<ProgSequence> getProgSequences()
        {
            return new List<ProgSequence>(mProgSequences);
        }
        public void setName(string name)
        {
            mName = name;
        }
        public void setProgSequences(List<ProgSequence> progSequences)
        {
            mProgSequences = progSequences;
        }

        public override string ToString()
        {
            return this.mName;
        }

        private List<Sequence> getSequencesFromProgSequences (List<ProgSequence> progSequences)
        {
            List<Sequence> allSequences = SequenceManager.getSequences();
            List<Sequence> sequences = new List<Sequence>();
            int num = 0;
            foreach (ProgSequence progsequence in progSequences)
            {
                if (progsequence.sequenceName == allSequences[num].getName())
                {
                    sequences.Add(allSequences[num]);
                }
                num += 1;
            }
            return sequences;
        }
    }
}
