/*
 * Inserts one retirement record per call. Procesar deserializes a ParamProcesar from XML and
 * splits its Registro on the single-character separator. It checks the field count against the
 * Columna nodes of the structure XML. For action "I" it converts each field by column index and
 * passes the array to ProcesarLinea. ProcesarLinea maps positions 0 to 11 to retirement values and
 * inserts them through a fresh VinculacionPrc.
 */
using System;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.NTF.MD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Xml;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Clase que inserta los retiros
    /// </summary>
    public class ImportarRetirosPrc :BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Herramientas
        /// </summary>
        EVROLIN.HG.Comun.Validar Herramientas;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de datos</param>
        public ImportarRetirosPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Validator used by Procesar to check and convert each field against the structure
            // XML.
            Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int iNumCampos = 0;
            int iConta = 0;
            ParamProcesar oParamProcesar;
            object[] arrRegistro;
            object [] arrDatos;
            oParamProcesar = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            // char.Parse requires Separador to be exactly one character, otherwise it throws.
            arrRegistro = oParamProcesar.Registro.Split((char.Parse(oParamProcesar.Separador)));
            arrDatos = new object[arrRegistro.Length];
            iNumCampos = arrRegistro.GetUpperBound(0);
            // An upper bound of 0 means the record did not split, so a record without the
            // separator is rejected.
            if (iNumCampos == 0) 
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            XmlDocument oXmlDocument;
            XmlNode oXmlNode;
            XmlNodeList oXmlNodeList;
            oXmlDocument = new XmlDocument();
            oXmlDocument.LoadXml(oParamProcesar.EstructuraXML);
            oXmlNode = oXmlDocument.GetElementsByTagName("Estructura")[0];
            oXmlNodeList = oXmlNode.SelectNodes("Columna");
            // The field count must equal the Columna children of the first Estructura element;
            // e.g. 12 columns and the record "a;b;c" throws with '12' and '3'.
            if (arrRegistro.Length != oXmlNodeList.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", oXmlNodeList.Count,arrRegistro.Length));            

            switch (oParamProcesar.Accion) 
            {
                case "I":
                    for (iConta = 0; iConta < arrRegistro.Length; iConta++)
                    {
                        // Each value is checked and converted using the structure column at the
                        // same index.
                        arrDatos[iConta] = Herramientas.ValidarxEstrucXML2(oParamProcesar.EstructuraXML, iConta, arrRegistro[iConta].ToString(), "");
                    }
                    ProcesarLinea(arrDatos);
                    break;
                // U, D and E are accepted without doing anything, and an unknown action also ends
                // here with no effect.
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
            }            
        }

        /// <summary>
        /// Procesar una linea de un archivo de retiros
        /// </summary>
        /// <param name="oDatos"></param>
        private void ProcesarLinea(object[] oDatos)
        {
            //Leyendo campos 
            object vCodEmpleado = oDatos[0];
            // Only positions 0 to 11 are read, so the structure must define at least 12 columns;
            // any further columns are ignored.
            object vCodRetiro = oDatos[1];
            object vFecRetiro = oDatos[2];
            object vCodMotivoRetiro = oDatos[3];
            object vTipoDocSoporte = oDatos[4];
            object vNumDocSoporte = oDatos[5];
            object vFecDocSoporte = oDatos[6];
            object vPrimerNombre = oDatos[7];
            object vPrimerApellido = oDatos[8];
            // Fields 9 to 11 are optional and become DBNull.Value when empty; the others are
            // passed as converted.
            object vSegundoNombre = string.IsNullOrEmpty(oDatos[9].ToString()) ? DBNull.Value : oDatos[9];
            object vSegundoApellido = string.IsNullOrEmpty(oDatos[10].ToString()) ? DBNull.Value : oDatos[10];
            object vCargoReemplazado = string.IsNullOrEmpty(oDatos[11].ToString()) ? DBNull.Value : oDatos[11];
            
            // A new VinculacionPrc is created and disposed for each record.
            using (VinculacionPrc oVinculacionPrc = new VinculacionPrc(Motor))
            {
                // vCargoReemplazado is passed before vSegundoApellido, so the argument order
                // differs from the field order.
                oVinculacionPrc.InsertarRetiroDesdeArchivo(
                                                            vCodEmpleado,
                                                            vCodRetiro,
                                                            vFecRetiro,
                                                            vCodMotivoRetiro,
                                                            vTipoDocSoporte, 
                                                            vNumDocSoporte,
                                                            vFecDocSoporte,
                                                            vPrimerNombre,
                                                            vPrimerApellido,
                                                            vSegundoNombre,
                                                            vCargoReemplazado,
                                                            vSegundoApellido);
                
            }
        }
    }
}
