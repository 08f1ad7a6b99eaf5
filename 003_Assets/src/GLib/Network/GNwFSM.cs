/*
 * Holds an integer state that a fixed adder and multiplier step through a repeatable sequence, and
 * keeps the starting values so the sequence can be restarted with Reset.
 */
namespace GLib.Network
{

[System.Serializable]
class GNwFSM
{
    public GNwFSM(int adder, int multiplier)
    {
        // For example, adder 3 and multiplier 5 give a starting state of 6.
        m_state = (adder ^ multiplier);
        m_adder = adder;
        m_multiplier = multiplier;

        m_state_bak = m_state;
        m_adder_bak = m_adder;
        m_multiplier_bak = m_multiplier;
    }
    public void SetState(int state)
    {
        m_state = state;
    }
    public int GetState()
    {
        return this.m_state;
    }
    public void UpdateState()
    {
        // From state 6 with adder 3 and multiplier 5: ~6 is -7, plus 3 is -4, and times 5 is -20.
        // Overflow wraps in the default unchecked context.
        this.m_state = ((~m_state + m_adder) * m_multiplier);
        // The shift is arithmetic, so -20 >> 16 is -1, and -20 ^ -1 gives 19.
        this.m_state = this.m_state ^ (this.m_state >> 16);
    }
    public void Reset()
    {
        this.m_state = m_state_bak;
        this.m_adder = m_adder_bak;
        this.m_multiplier = m_multiplier_bak;
    }
    public int OriginalAdder()
    {
        return this.m_adder_bak;
    }
    public int OriginalMultiplier()
    {
        return this.m_multiplier_bak;
    }
    // check if lhs is equal to rhs
    public bool IsEqual(GNwFSM rhs)
    {
        // Only the live fields are compared, not the saved copies. A null rhs throws.
        if (this.m_state != rhs.m_state)
        {
            return false;
        }
        if (this.m_adder != rhs.m_adder)
        {
            return false;
        }
        if (this.m_multiplier != rhs.m_multiplier)
        {
            return false;
        }
        return true;
    }

    private int m_state;
    private int m_adder;
    private int m_multiplier;

    private int m_state_bak;
    private int m_adder_bak;
    private int m_multiplier_bak;
}

}
