// Stand-in for the WeightedRandomization package: picks items with chances proportional to their weights.
using System;
using System.Collections.Generic;

namespace WeightedRandomization
{
    /// <summary>Weighted random choice using UnityEngine.Random, so seeding that makes it repeatable.</summary>
    public class WeightedRandomizer<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly List<float> weights = new List<float>();

        /// <summary>Adds the item or changes its weight; a weight of 0 means it is never picked.</summary>
        public void AddOrUpdateWeight(T item, float weight)
        {
            if (weight < 0f)
            {
                throw new ArgumentOutOfRangeException(nameof(weight), "A weight cannot be negative.");
            }
            int index = items.IndexOf(item);
            if (index >= 0)
            {
                weights[index] = weight;
            }
            else
            {
                items.Add(item);
                weights.Add(weight);
            }
        }

        public T GetNext()
        {
            float total = 0f;
            foreach (float weight in weights)
            {
                total += weight;
            }
            if (total <= 0f)
            {
                throw new InvalidOperationException("There is no item with a positive weight.");
            }

            float pick = UnityEngine.Random.value * total;
            int last = -1;
            float sum = 0f;
            for (int i = 0; i < items.Count; i++)
            {
                if (weights[i] <= 0f)
                {
                    continue;
                }
                sum += weights[i];
                last = i;
                if (pick < sum)
                {
                    return items[i];
                }
            }
            // Random.value can be exactly 1, which lands past the end.
            return items[last];
        }
    }
}
