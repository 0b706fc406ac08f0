using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Draws an item with probability weight/total. Weights 1, 3 with a draw of 0.6×4 = 2.4
        /// pick the second item. Returns default(T) for an empty sequence.
        /// </summary>
        public static T RandomElementByWeight<T>(this IEnumerable<T> sequence, Func<T, float> weightSelector)
        {
            // Materializing once avoids enumerating the sequence twice.
            T[] allElements = sequence as T[] ?? sequence.ToArray();

            float totalWeight = allElements.Sum(weightSelector);
            // The weight we are after...
            float itemWeightIndex = UnityEngine.Random.value*totalWeight;
            float currentWeightIndex = 0;

            foreach (var weightedItem in from weightedItem in allElements
                select new {Value = weightedItem, Weight = weightSelector(weightedItem)})
            {
                currentWeightIndex += weightedItem.Weight;

                // If we've hit or exceeded the weight we are after for this index then we win
                if (currentWeightIndex >= itemWeightIndex)
                    return weightedItem.Value;
            }

            return default(T);
        }
    }
}
