using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.Proceso
{
    /// <summary>
    /// Importacion generica de un archivo cargado (CodArchivo) para los items de CodProcesoGrupo sin procesador propio en
    /// ImportarDatosFltUC (y la peticion IMP del EP): la fila del item en ProcesoGrupoEnsambladoDet_TH da la clase
    /// IArchivoImportacion (Ensamblado = espacio de nombres, Clase), la estructura de sus lineas (EstructuraXML) y sus
    /// Opciones; cada linea va a su Procesar como ParamProcesar, con los pasos de ImportarArchivoPlano.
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
            ImportarArchivoPlano oArchivo = new ImportarArchivoPlano(Motor);
            oArchivo.Inicializar(CodArchivo, Separador, CodPeticion, Accion);

            DataRow oItem = LeerItem();
            string sEstructuraXML = oItem["EstructuraXML"].ToString();
            int iOpciones = oItem["Opciones"] == DBNull.Value ? 0 : Convert.ToInt32(oItem["Opciones"]);

            IArchivoImportacion oProcesador = new CrearObjetoReporte(Motor).ObtenerInstanciaImportacion(oItem["Ensamblado"].ToString(), oItem["Clase"].ToString(), Motor);
            using (oProcesador as IDisposable)
            {
                oArchivo.Ejecutar(Item, Campos =>
                {
                    string sParamXML = Xml.Serializar(new ParamProcesar(Accion, string.Join(Separador, Campos), Separador, iOpciones,
                        sEstructuraXML, CodPeticion, ParamOpcionalesXML));
                    try
                    {
                        oProcesador.Procesar(sParamXML, true);
                    }
                    catch
                    {
                        // The processors open the line's transaction and leave it to the caller when the line fails.
                        if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                        throw;
                    }
                });
            }
        }

        private DataRow LeerItem()
        {
            using (IDbConnection cn = Motor.CrearConnection())
            {
                using (IDbCommand dc = Motor.CrearCommand(cn))
                {
                    dc.CommandText = "SELECT Ensamblado, Clase, EstructuraXML, Opciones FROM ProcesoGrupoEnsambladoDet_TH" +
                        " WHERE CodProcesoGrupo = " + Motor.CrearParam(dc, "CodProcesoGrupo", CodProcesoGrupo) +
                        " AND Item = " + Motor.CrearParam(dc, "Item", Item);
                    DataTable dtItem = Motor.CargarDatos(dc);
                    if (dtItem.Rows.Count == 0)
                        throw new ApplicationException("No existe el proceso de importacion " + CodProcesoGrupo + "_" + Item);
                    return dtItem.Rows[0];
                }
            }
        }
    }
}
