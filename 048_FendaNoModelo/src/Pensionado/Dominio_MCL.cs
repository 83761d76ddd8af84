using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.Pensionado
{
    ///<summary>
    /// Modelo para la tabla DOMINIO
    /// </summary>
    public class Dominio_MCL
    {
        ///<summary> Código del dominio</summary>
        public string CODDOMINIO { get; set; }
        ///<summary> Descripción del dominio</summary>
        public string DOMINIO { get; set; }
        ///<summary> Lista de valores del dominio separados por coma sin espacio</summary>
        public string VALORES { get; set; }
        ///<summary> Lista de descripciones de los  valores separados por coma sin espacio</summary>
        public string DESCRIPCIONES { get; set; }
    }
}
