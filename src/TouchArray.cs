/// <summary>
/// Gives a filtered view of a fixed array of input slots, showing only slots that are active and
/// not consumed. SetInputs counts them into size. Get walks the slots to find the idx-th visible
/// one. Consume marks a visible slot consumed and lowers the count, so later Get calls skip it. The
/// array must hold at least MAX_TOUCHES entries.
/// </summary>
public class TouchArray
{
    BaseInput[] inputs;
    int size;

    public TouchArray() { }

    public TouchArray(BaseInput[] _inputs)
    {
        SetInputs(_inputs);
    }

    public void SetInputs(BaseInput[] _inputs)
    {
        inputs = _inputs;
        size = 0;
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (inputs[i].active && !inputs[i].consumed)
            {
                size += 1;
            }
        }
    }

    public int Count()
    {
        return size;
    }

    public BaseInput Get(int idx)
    {
        VoHelp.Assert(idx < size, string.Empty);
        int j = 0;
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (inputs[i].active && !inputs[i].consumed)
            {
                // j counts only visible slots, so for slots [inactive, live, live], idx 1 returns
                // the third slot.
                if (j == idx)
                {
                    return inputs[i];
                }
                j++;
            }
        }
        VoHelp.Assert(false, "Get input failed.");
        return null;
    }

    public void Consume(BaseInput input)
    {
        for (int i = 0; i < VoInput.MAX_TOUCHES; i++)
        {
            if (inputs[i] == input)
            {
                if (inputs[i].active && !inputs[i].consumed)
                {
                    inputs[i].consumed = true;
                    size--;
                }
                break;
            }
        }
    }
}
