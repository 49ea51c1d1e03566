public partial class Host
{
    static void BuildTools() { }
}
