// Stands in for CodeStage.AntiCheat ObscuredFloat. Working replacement: holds the plain value (no in-memory
// encryption), converts to and from float both ways, and prints as the plain number.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat : System.IEquatable<ObscuredFloat>
    {
        private float value;

        public ObscuredFloat(float value) { this.value = value; }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }

        public static ObscuredFloat operator ++(ObscuredFloat a) { return new ObscuredFloat(a.value + 1f); }
        public static ObscuredFloat operator --(ObscuredFloat a) { return new ObscuredFloat(a.value - 1f); }

        public bool Equals(ObscuredFloat other) { return value.Equals(other.value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
    }
}
