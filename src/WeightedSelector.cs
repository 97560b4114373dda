using System.Collections.Generic;

/// <summary>
/// Weighted random choice: each element is chosen with probability frequency / total, where the
/// total also counts the default frequency, the weight of choosing nothing (default(T): null, or 0
/// for an enum). Elements with a frequency of 0 or less are never chosen; with no weight at all the
/// choice is nothing. Elements keep the order they were first added in, so a given roll always
/// picks the same element (seeded generation depends on it).
/// </summary>
public class WeightedSelector<T>
{
    private readonly List<T> _elements = new List<T>();
    private readonly Dictionary<T, int> _frequencies = new Dictionary<T, int>();
    private int _defaultFrequency;

    /// <summary>
    /// Sets an element's frequency; setting it again replaces the earlier value.
    /// </summary>
    public int this[T element]
    {
        set
        {
            if (!_frequencies.ContainsKey(element))
            {
                _elements.Add(element);
            }
            _frequencies[element] = value;
        }
    }

    /// <summary>
    /// Sets the weight of choosing nothing.
    /// </summary>
    public void SetDefaultFrequency(int frequency)
    {
        _defaultFrequency = frequency;
    }

    /// <summary>
    /// Chooses with a roll from UnityEngine.Random.
    /// </summary>
    public T ChooseElement()
    {
        return ChooseElement(UnityEngine.Random.Range(0f, 1f));
    }

    /// <summary>
    /// Chooses with the given roll in [0, 1), e.g. System.Random.NextDouble(). The range of
    /// nothing comes first, then the elements in the order they were added; a roll of 1 or more
    /// picks the last choice with weight.
    /// </summary>
    public T ChooseElement(double roll)
    {
        int defaultWeight = _defaultFrequency > 0 ? _defaultFrequency : 0;
        long total = defaultWeight;
        foreach (T element in _elements)
        {
            int frequency = _frequencies[element];
            if (frequency > 0)
            {
                total += frequency;
            }
        }

        if (total <= 0)
        {
            return default(T);
        }

        double target = roll * total;
        double cumulative = defaultWeight;
        if (target < cumulative)
        {
            return default(T);
        }

        T last = default(T);
        foreach (T element in _elements)
        {
            int frequency = _frequencies[element];
            if (frequency <= 0)
            {
                continue;
            }
            cumulative += frequency;
            last = element;
            if (target < cumulative)
            {
                return element;
            }
        }

        return last;
    }
}
