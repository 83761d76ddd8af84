/*
 * Carries the settings of one processing call in seven public fields, with an empty constructor
 * and one that fills them all.
 */
namespace EVROLIN.HG.Proceso
{
    public class ParamProcesar
    {
        public string Accion;
        public string Registro;
        public string Separador;
        public string EstructuraXML;
        public int Opciones;
        public long Peticion;
        public string ParamOpcionalesXML;

        public ParamProcesar()
        {

        }

        /// <summary>
        /// Argument order differs from field order: Opciones comes before EstructuraXML.
        /// </summary>
        public ParamProcesar(string Accion, string Registro, string Separador, int Opciones, string EstructuraXML, long Peticion, string ParamOpcionalesXML)
        {
            this.Accion = Accion;
            this.Registro = Registro;
            this.Separador = Separador;
            this.Opciones = Opciones;
            this.EstructuraXML = EstructuraXML;
            this.Peticion = Peticion;
            this.ParamOpcionalesXML = ParamOpcionalesXML;
        }
    }
}
