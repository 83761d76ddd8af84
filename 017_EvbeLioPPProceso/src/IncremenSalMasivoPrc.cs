/*
 * Imports salary increments for employees, one record per Procesar call. Procesar deserializes a
 * ParamProcesar from XML, splits its record on the single-character separator and checks the count
 * against the structure's Columna nodes. For action "I" it converts each field by column index and
 * calls Importar with the first three values. Importar removes the vinculación's existing
 * increment and inserts the new date and salary. Inicializar separately sets the petition to in
 * process and downloads the stored file to disk.
 */
using System;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.Proceso
{
       /// <summary>
    /// Clase que importa los empleados a los cuales se les debe aplicar un incremento 
    /// </summary>
    public class IncremenSalMasivoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Owned by this instance and released in Dispose; Importar uses it for both the delete and
        /// the insert.
        /// </summary>
        private ProcesosBD bdProcesos;
        /// <summary>
        /// Engine kept for Inicializar's petition and download calls.
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Herramientas
        /// </summary>
        EVROLIN.HG.Comun.Validar Herramientas;

        /// <summary>
        /// Set by Inicializar; Procesar does not read them and takes its record, separator, action
        /// and structure from its XML argument.
        /// </summary>
        private string separador;
        private string accion;
        private string archivoDescargado;
        private long codArchivo;
        private long peticion;
        
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de datos</param>
        public IncremenSalMasivoPrc(Motor MotorBD)
            : base(MotorBD)
		{
            motor = MotorBD;
            bdProcesos = new ProcesosBD(MotorBD);
            Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        /// <summary>
        /// Metodo que inicializa los atributos de el proceso
        /// </summary>
        /// <param name="codArchivo">Codigo del archivo</param>
        /// <param name="separador">Separador del archivo</param>
        /// <param name="peticion">Peticion</param>
        /// <param name="accion">Accion a realizar</param>
        public void Inicializar(long codArchivo, string separador, long peticion, string accion)
        {
            string Destino = "";

            this.codArchivo = codArchivo;
            this.separador = separador;
            this.peticion = peticion;
            this.accion = accion;


            using (PeticionBD oPeticionBD = new PeticionBD(motor))
            {
                // Sets the petition to in process before the download.
                oPeticionBD.CambiarEstado(peticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
            }

            Destino = AppDomain.CurrentDomain.BaseDirectory + System.IO.Path.DirectorySeparatorChar + "Archivos" + System.IO.Path.DirectorySeparatorChar;                       

            using (ArchivoBD archivo = new ArchivoBD(motor))
            {
                // The path of the downloaded file is kept in archivoDescargado.
                archivoDescargado = archivo.DescargarArchivoDisco(codArchivo, Destino);
            }
        }

        /// <summary>
        /// Releases bdProcesos only when disposing is true, but clears it in both cases before the
        /// base class cleans up; a later call to Importar then fails on the null field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdProcesos.Dispose();
            }
            bdProcesos = null;
            base.Dispose(disposing);
        }


        /// <summary>
        /// Procesar incremento masivo
        /// </summary>
        /// <param name="ParamXML">Parametros del proceso</param>
        /// <param name="FlagTransaccion">Ejecutar con transacción</param>
        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int iNumCampos = 0;
            int iConta = 0;
            ParamProcesar oParamProcesar;
            object[] arrRegistro;
            object[] arrDatos;
            oParamProcesar = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            // The separator must be a single character for char.Parse.
            arrRegistro = oParamProcesar.Registro.Split((char.Parse(oParamProcesar.Separador)));
            arrDatos = new object[arrRegistro.Length];
            iNumCampos = arrRegistro.GetUpperBound(0);
            // A record that did not split is rejected, and its field count must then match the
            // Columna nodes of the first Estructura element.
            if (iNumCampos == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            System.Xml.XmlDocument oXmlDocument;
            System.Xml.XmlNode oXmlNode;
            System.Xml.XmlNodeList oXmlNodeList;
            oXmlDocument = new System.Xml.XmlDocument();
            oXmlDocument.LoadXml(oParamProcesar.EstructuraXML);
            oXmlNode = oXmlDocument.GetElementsByTagName("Estructura")[0];
            oXmlNodeList = oXmlNode.SelectNodes("Columna");
            if (arrRegistro.Length != oXmlNodeList.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", oXmlNodeList.Count, arrRegistro.Length));
            switch (oParamProcesar.Accion)
            {
                case "I":
                    for (iConta = 0; iConta < arrRegistro.Length; iConta++)
                    {
                        arrDatos[iConta] = Herramientas.ValidarxEstrucXML2(oParamProcesar.EstructuraXML, iConta, arrRegistro[iConta].ToString(), "");
                    }
                    // Only the first three converted values are used: vinculación, aval date and
                    // new salary; any further columns are validated but ignored.
                    Importar(arrDatos[0], arrDatos[1], arrDatos[2]);
                    break;
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
            } 
        }

        /// <summary>
        /// Insertar incrementos de empleados
        /// </summary>
        /// <param name="Numvinculacion">Números de las vinculación</param>
        /// <param name="Fecha">Fecha de aval</param>
        /// <param name="Salario">Nuevo salario</param>
        public void Importar(object Numvinculacion, object Fecha, object Salario)
        {
            //numvinculacion;fechaaval;Salario
            try
            {
                // The vinculación's existing increment is removed first, then the new one is
                // inserted.
                bdProcesos.BorrarIncrementoEmpleado((decimal)Numvinculacion);
                // These are unboxing casts, so the values must already be a boxed decimal and
                // DateTime. A boxed int or a string throws InvalidCastException, which the catch
                // below does not handle. The last two arguments are always DBNull.Value.
                bdProcesos.InsertarIncrementoEmpleado((decimal)Numvinculacion, (DateTime)Fecha, (decimal)Salario, DBNull.Value, DBNull.Value);
            }
            catch (ExcepcionGeneral oExcepcion)
            {
                // ExcepcionGeneral is rethrown as an ApplicationException carrying its data-type
                // messages as text.
                throw new ApplicationException(oExcepcion.ObtenerMensajesTexto(ExcepcionTipo.Datos));
            }

        }
    }
}
