// Namespace Da.Cs: state of the program's C# part (Da.Cs.Program.State, which Program.main sets).
namespace Da.Cs
{
    /// <summary>Process-wide state of the C# part of the program; main sets State to 0 at start.</summary>
    public static class Program
    {
        public static int State { get; set; }
    }
}
