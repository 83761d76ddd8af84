/*
 * Imports one text record that moves an occurrence to another dependency. The XML parameter is
 * deserialized into ParamProcesar, the record is split on the given separator, and the field count
 * is checked against the columns of the structure XML. Only action "I" does any work. It validates
 * and converts every field, checks the occurrence and dependency, loads the occurrence's cargo
 * empresa, and requires a matching cargo-dependencia row before updating the occurrence inside a
 * transaction. Actions "U", "D" and "E" return without doing anything.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EO.BD;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace EvbeLio.EO.Proceso
{
    public class MoverOcurrenciaPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Collaborators built in the constructor on the same Motor; Dispose releases all of them
        /// except validar.
        /// </summary>
        private Validar validar;
        private CargoDepOcurrenciaPrc prcCargoDepOcurrencia;
        private ClasesGeneralesPrc prcClasesGenerales;
        private CargoDependenciaBD bdCargoDependencia;

        public MoverOcurrenciaPrc(Motor motor) : base(motor)
        {
            validar = new Validar();
            prcCargoDepOcurrencia = new CargoDepOcurrenciaPrc(motor);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            bdCargoDependencia = new CargoDependenciaBD(motor);
        }

        /// <summary>
        /// FlagTransaccion is not read; the "I" branch opens and commits its own transaction on
        /// Motor.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            Int32 ValEstruct;

            //Valida si la estructura existe
            if (PamamXML.Contains("<Registro>&#x0;</Registro>"))
                throw new ApplicationException("Línea vacía no se tiene en cuenta");

            //Me modifica el final de linea "&#x0;" por "<Registro>"
            //pues descarta los registros que tienen solo los campos vacíos
            if (PamamXML.Contains("&#x0;</Registro>"))
            {
                PamamXML = PamamXML.Replace("&#x0;</Registro>", "</Registro>");
            }
            //Saco los datos de la estructura
            ParamProcesar oParametros = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            

            //Serializo el archivo de acuerdo al separador
            object[] objCamposArchivoImportar = oParametros.Registro.Split(char.Parse(oParametros.Separador));
            //Serializo el archivo de acuerdo al separador
            Object[] objArchivoImportar = new Object[objCamposArchivoImportar.Length];
            //Valida si la serialzacion de acuerdo al separador es correcta y existen coincidencias
            ValEstruct = objCamposArchivoImportar.GetUpperBound(0);
            // An upper bound of 0 means the split produced one field, so the separator never
            // occurred; for example, "a;b" split on "," yields one element and is rejected.
            if (ValEstruct == 0)
                throw new ApplicationException("La estructura no es correcta o el separador no corresponde al utilizado en el archivo");

            XmlDocument docXMLParaCampos = new System.Xml.XmlDocument();
            docXMLParaCampos.LoadXml(oParametros.EstructuraXML);

            // Each Columna element under the first Estructura element counts as one required
            // field.
            XmlNode xmlNode = docXMLParaCampos.GetElementsByTagName("Estructura")[0];
            XmlNodeList xmlNodeColumnas = xmlNode.SelectNodes("Columna");


            //Valida si el registro tiene el mismo número de columnas que la estructura
            if (objCamposArchivoImportar.Length != xmlNodeColumnas.Count)
                throw new ApplicationException(string.Format(
                   "Número de campos requeridos: '{0}'. Número de campos del registro: '{1}'", xmlNodeColumnas.Count, objCamposArchivoImportar.Length));

            switch (oParametros.Accion)
            {
                case "I":   //Insert
                    Motor.BeginTransaction();
                    Int32 i;
                    // Each field is replaced by the value the validator returns for its column
                    // index, so later steps work with converted values rather than the raw text.
                    for (i = 0; i < objCamposArchivoImportar.Length; i++)
                    {
                        //Si valida la estructura devuelvo el entero
                        objArchivoImportar[i] = validar.ValidarxEstrucXML(oParametros.EstructuraXML, i, objCamposArchivoImportar[i].ToString());
                    }
                                                                   
                    prcClasesGenerales.ValidarOcurrencia(objArchivoImportar[0].ToString(),"ocurrencia");
                    prcClasesGenerales.ValidarDependencia(objArchivoImportar[1].ToString());
                    
                    // The unboxing cast needs the validator to have returned a boxed decimal for
                    // column 0; any other type throws InvalidCastException.
                    prcCargoDepOcurrencia.Seleccionar((decimal)objArchivoImportar[0]);

                    bdCargoDependencia.Seleccionar(objArchivoImportar[1].ToString(),
                                                   prcCargoDepOcurrencia.CodCargoEmpresa, 
                                                   0);

                    // Requires an existing cargo-dependencia row for the target dependency and the
                    // occurrence's cargo empresa before anything is updated.
                    if (bdCargoDependencia.DataSource.Rows.Count == 0)
                        throw new ApplicationException("No se encuentra un registro de cargo dependencia con dependencia " + 
                            objArchivoImportar[1].ToString() + ", cargo empresa " + prcCargoDepOcurrencia.CodCargoEmpresa);

                    prcCargoDepOcurrencia.ActualizarExistenteXImportacion(prcCargoDepOcurrencia.CodOcurrencia,
                                                                         objArchivoImportar[1].ToString(),
                                                                         prcCargoDepOcurrencia.CodCargoEmpresa,
                                                                         0);
                    Motor.CommitTransaction();
                    break;

                case "U":   //Update (No implementado)
                    break;
                case "D":   // Delete (No implementado)
                    break;

                case "E": //ExisteXImportacion  
                    break;
            }
        }

        /// <summary>
        /// Sub-objects are disposed only on an explicit dispose, but the references are cleared
        /// either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                prcCargoDepOcurrencia.Dispose();
                prcClasesGenerales.Dispose();
                bdCargoDependencia.Dispose();
            }

            prcCargoDepOcurrencia = null;
            prcClasesGenerales = null;
            bdCargoDependencia = null;
            base.Dispose();
        }
    }
}
