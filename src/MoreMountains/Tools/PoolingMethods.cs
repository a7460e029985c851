/*
 * Enumerates four pooling methods, two order-based and two random.
 */
using UnityEngine;

namespace MoreMountains.Tools
{
    public enum PoolingMethods {OriginalOrder, OriginalOrderSequential, RandomBetweenObjects, RandomPoolSizeBased}
}
