// Stands in for Unity's assertion namespace, which src only names in `using UnityEngine.Assertions;`.
namespace UnityEngine.Assertions { internal static class AssertionsPlaceholder {} }
