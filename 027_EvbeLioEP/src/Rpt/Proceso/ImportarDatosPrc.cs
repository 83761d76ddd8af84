using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Importacion generica de un archivo cargado (CodArchivo) a la tabla Item, para las tablas sin procesador
    /// propio (ImportarDatosFltUC, peticion IMP del EP). El modulo que la hace no esta en el codigo entregado:
    /// solo estan los miembros que llaman sus usuarios, y la peticion termina en error con ese motivo.
    /// </summary>
    public class ImportarDatosPrc : BasePrc
    {
        private long CodArchivo;
        private string Separador;
        private long CodPeticion;
        private string Accion;
        private string CodProcesoGrupo;
        private string Item;
        private string ParamOpcionalesXML;

        public ImportarDatosPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public void Inicializar(long CodArchivo, string Separador, long CodPeticion, string Accion, string CodProcesoGrupo, string Item, string ParamOpcionalesXML)
        {
            this.CodArchivo = CodArchivo;
            this.Separador = Separador;
            this.CodPeticion = CodPeticion;
            this.Accion = Accion;
            this.CodProcesoGrupo = CodProcesoGrupo;
            this.Item = Item;
            this.ParamOpcionalesXML = ParamOpcionalesXML;
        }

        public void Ejecutar()
        {
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error,
                    string.Format("Importacion de {0} (archivo {1}): el proceso de importacion generica no esta disponible", Item, CodArchivo));
            }
        }
    }
}
