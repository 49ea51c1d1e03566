public partial class Host
{
    static void BuildAcademy() { }
}
