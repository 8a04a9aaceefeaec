namespace JDict
{
    /// <summary>
    /// What decomposing a thing gives: the random box for a reward type and either one item id
    /// or, with item id -1, every item of a grade.
    /// </summary>
    public class JDictDecomposeInfo
    {
        public byte m_byType = 0;
        public short m_sItemID = -1;
        public byte m_byGrade = 0;
        public short m_sRandomBoxID = -1;
    }
}
