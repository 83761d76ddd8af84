/*
 * Imports one delimited record of a bulk upload as an additional-information entry for an
 * employee. Procesar deserializes the parameters, splits the record by the separator and checks
 * its field count against the "Columna" nodes of the structure XML. It then converts each field
 * with ValidarxEstrucXML2 and validates the employee, type, value and dates before inserting
 * through InfoAdicionalPrc. Only action "I" with option bit 1 set does any work; "U", "D", "E" and
 * any other action return without changes.
 */
using System;
using System.Linq;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
namespace EvbeLio.PP.Proceso
{
    public class InfoAdicionalCargueMasivoPrc : BasePrc, IArchivoImportacion
    {

        /// <summary>
        /// These helpers are created in the constructor and disposed together in Dispose.
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;
        private InfoAdicionalPrc prcInfoAdicional;

        private Validar Herramientas;
        public string sFlagCodEmpleado = "Initial";

        public InfoAdicionalCargueMasivoPrc(EVROLIN.HG.BD.Motor motor)
        : base(motor)
        {
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            prcInfoAdicional = new InfoAdicionalPrc(motor);

            Herramientas = new Validar();
            

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                prcClasesGenerales.Dispose();
                prcInfoAdicional.Dispose();
            }

            prcClasesGenerales = null;
            prcInfoAdicional = null;

            base.Dispose(disposing);
        }

        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int iNoColumnasTemp = 0;
            int i = 0;
            ParamProcesar objParam = (EVROLIN.HG.Proceso.ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            // char.Parse needs Separador to be exactly one character, otherwise it throws a
            // FormatException.
            object[] arreglo = objParam.Registro.Split(char.Parse(objParam.Separador));
            object[] aValoresRegistro = arreglo;
            object[] aValoresRegistrov = new object[aValoresRegistro.Length];
            // An upper bound of 0 means the split produced a single field, e.g. "123;ABC" split on
            // ',' gives one element, which is taken as a wrong separator or structure.
            iNoColumnasTemp = aValoresRegistro.GetUpperBound(0);
            if (iNoColumnasTemp == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            //Estructura de comparación
            XmlDocument docEstructuraXML = new XmlDocument();
            docEstructuraXML.LoadXml(objParam.EstructuraXML);
            XmlNode nodeRoot = docEstructuraXML.GetElementsByTagName("Estructura")[0];
            XmlNodeList nodeColumnas = nodeRoot.SelectNodes("Columna");
            string sCodEmpleado = "";
            // The record must have exactly as many fields as the structure has columns.
            if (aValoresRegistro.Length != nodeColumnas.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", nodeColumnas.Count, aValoresRegistro.Length));
            switch (objParam.Accion)
            {
                case "I":
                    // Only bit 1 of Opciones is tested, so Opciones 3 proceeds while 2 does
                    // nothing.
                    if ((objParam.Opciones & 1) == 1)
                    {
                        for (i = 0; i < aValoresRegistro.Length; i++)
                        {
                            XmlNode nodeColActual;
                            string sName;
                            // Once the CODEMPLEADO column is reached, its raw value is passed
                            // along to the validation of that column and every later one. Columns
                            // before it receive an empty code.
                            nodeColActual = nodeRoot.SelectNodes("Columna")[i];
                            sName = nodeColActual.Attributes["name"].InnerText;
                            if (sName == "CODEMPLEADO")
                                sCodEmpleado = aValoresRegistro[i].ToString();
                            aValoresRegistrov[i] = Herramientas.ValidarxEstrucXML2(objParam.EstructuraXML, i, aValoresRegistro[i].ToString(), sCodEmpleado);
                        }

                        string sCodEmpleadov, sTipo, sValor;
                        decimal dCodEmpleado;
                        object oFechaIni = DBNull.Value, oFechaFin = DBNull.Value;
                        // Fields are read by fixed position: 0 employee, 1 type, 2 value, 3 start
                        // date, 4 end date, regardless of column names. The variable sCodEmpleadov
                        // is reused for each of them.
                        sCodEmpleadov = aValoresRegistrov[0].ToString().Trim();
                        prcClasesGenerales.ValidarEmpleado(sCodEmpleadov, true);
                        dCodEmpleado = Convert.ToDecimal(sCodEmpleadov);



                        sCodEmpleadov = aValoresRegistrov[1].ToString().Trim();
                        
                        prcClasesGenerales.ValidarInfoAdicionalTipo(sCodEmpleadov);
                        sTipo = sCodEmpleadov;

                        // The value is trimmed and upper-cased before validation and storage.
                        sCodEmpleadov = aValoresRegistrov[2].ToString().Trim().ToUpperInvariant();
                        if (string.IsNullOrEmpty(sCodEmpleadov))
                            throw new ApplicationException("El campo valor es obligatorio");

                        // Only types COTIZ and SUBCO check the value against the contributor types
                        // or subtypes. Any failure from those validators is replaced by a message
                        // carrying the value and employee code.
                        try
                        {
                            if (sTipo.Equals("COTIZ"))
                                prcClasesGenerales.ValidarTipoCotizante(sCodEmpleadov);
                            else if (sTipo.Equals("SUBCO"))
                                prcClasesGenerales.ValidarSubTipoCotizante(sCodEmpleadov);
                        }
                        catch
                        {
                            if (sTipo.Equals("COTIZ"))
                            throw new ApplicationException("El campo valor debe corresponder a un tipo de cotizante. Valor actual: " + sCodEmpleadov + ", CodEmpleado=" + dCodEmpleado.ToString());
                            else if (sTipo.Equals("SUBCO"))
                                throw new ApplicationException("El campo valor debe corresponder a un subtipo de cotizante. Valor actual: " + sCodEmpleadov + ", CodEmpleado=" + dCodEmpleado.ToString());
                        }

                        sValor = sCodEmpleadov;

                        // An empty converted field means no date. Any other value must already be
                        // a DateTime for the cast.
                        if (aValoresRegistrov[3].ToString() != "")
                            oFechaIni = (DateTime)aValoresRegistrov[3];

                        // Types AMENZ, RESIE and MESAL require a start date.
                        if (oFechaIni == DBNull.Value && (sTipo.Equals("AMENZ") || sTipo.Equals("RESIE") || sTipo.Equals("MESAL")))
                            throw new ApplicationException("La fecha inicial es obligatoria para este tipo de información adicional, CodEmpleado=" + dCodEmpleado.ToString());


                        if (aValoresRegistrov[4].ToString() != "")
                            oFechaFin = (DateTime)aValoresRegistrov[4];

                        // The date order is checked only when both dates are present, and equal
                        // dates pass.
                        if (oFechaIni != DBNull.Value && oFechaFin != DBNull.Value)
                        {
                            if ((DateTime)oFechaIni > (DateTime)oFechaFin)
                                throw new ApplicationException("La fecha inicial no puede ser mayor a la fecha final, CodEmpleado=" + dCodEmpleado.ToString());
                        }

                        // An employee may hold only one entry per additional-information type.
                        if (prcInfoAdicional.ValidaInfoAdicionalExiste(dCodEmpleado, sTipo))
                            throw new ApplicationException(string.Format("Ya se encuentra asignado el tipo de información adicional {0} al empleado {1}, CodEmpleado = ", sTipo, dCodEmpleado ) + dCodEmpleado.ToString());

                        prcInfoAdicional.Insertar(dCodEmpleado, sTipo, sValor, oFechaIni, oFechaFin);


                        

                    }
                    break;
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
            }
        }


    }
}
