/*
 * Code and label pair where, unlike most codes here, the code is a string.
 */
namespace FendaNo.Modelo.PE
{
    public class GrupoSanguineo_MPP
    {
        public string CODGRUPOSANGUINEO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
    }
}
