/*
 * Parameter handling and lookup helpers for the TOL accounting interface, plus the row models used
 * for payroll, payroll detail, alias codes and concept collections. Inicializar must run first: it
 * stores the request XML, the request code and two flags, then marks the request as in process.
 * ResultadoParametro reads a single parameter from that stored XML. The two lookup methods each
 * open a connection from Motor through the cnBD member, read one table filtered by a code, and
 * append the rows to a list the caller supplies.
 */
#region Librerias
using System;
using System.Data;
using System.Collections.Generic;
using System.Xml;
using Newtonsoft.Json;
using System.Xml.Serialization;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
#endregion

namespace EvbeLio.Rpt.CL
{
    public partial class InterfazContableTOL : BaseBD, IArchivosPLanos
    {
        #region Clases Globales
        /// <summary>
        /// Modelo para consulta de Nómina.
        /// </summary>
        private class MNomina
        {
            /// <summary>
            /// Every column of this payroll header row is held as text, whatever its type in the
            /// source data.
            /// </summary>
            public string TIPO_NOMINA { get; set; }

            public string NUMVINCULACION { get; set; }

            public string NIT_FUNCIONARIO { get; set; }

            public string FECHA_NOMINA { get; set; }

            public string NOM_FUNCIONARIO { get; set; }

            public string CTA_CORRIENTE_F { get; set; }

            public string COD_BANCO_F { get; set; }

            public string NIT_BANCO { get; set; }

            public string CAMBIO { get; set; }

            public string TOTAL_DEVENGADO { get; set; }

            public string TOTAL_DESCUENTOS { get; set; }

            public string PROCESADO { get; set; }

            public string DESCRIPCION { get; set; }

            public string FECHA_PROCESO { get; set; }

            public string ID_COM_ENTIDAD { get; set; }

            public string USUARIO { get; set; }

            public string CODPROCESO { get; set; }

            public string CODCENTROCOSTO { get; set; }

            public string CODCONCEPTOGRUPO { get; set; }

            public string CODCARGOTIPO { get; set; }

            public string PROCESO { get; set; }

            public string CODCOLECCION { get; set; }
        }

        /// <summary>
        /// Modelo para consulta de Detalle TOL.
        /// </summary>
        public class DNomina
        {
            /// <summary>
            /// Like the header model, every detail field is a string, so values such as VALOR or
            /// FECHA have to be converted by whoever reads them.
            /// </summary>
            public string ID_COM_ENTIDAD { get; set; }

            public string TIPO_NOMINA { get; set; }

            public string NUMVINCULACION { get; set; }

            public string CODPRESUPUESTO { get; set; }            

            public string NIT_FUNCIONARIO { get; set; }

            public string TIPO { get; set; }

            public string VALOR { get; set; }

            public string FECHA { get; set; }

            public string NIT_TERCERO { get; set; }

            public string NOM_TERCERO { get; set; }

            public string CENTRO_COSTOS { get; set; }

            public string COD_CTA { get; set; }

            public string PAR_CTA { get; set; }

            public string DB_CR { get; set; }

            public string BASE_GRV { get; set; }

            public string VIGENCIA { get; set; }

            public string NUM_CERTIFICADO { get; set; }

            public string NUM_COMPROMISO { get; set; }

            public string NUM_ORDEN { get; set; }

            public string COD_UNIDAD { get; set; }

            public string COD_GASTO { get; set; }

            public string COD_RECURSO { get; set; }

            public string NUM_COMP { get; set; }

            public string CLASECONCEPTO { get; set; }

            public string DIST_ING { get; set; }

            public string USUARIO { get; set; }

            public string CODPROCESO { get; set; }

            public string CODCENTROCOSTO { get; set; }

            public string CODCONCEPTOGRUPO { get; set; }

            public string CODCARGOTIPO { get; set; }

            public string PROCESO { get; set; }

            public string CODCOLECCION { get; set; }

            public string DESCUENTOSALARIAL { get; set; }

            public string CODTERCERO { get; set; }

            public string CODPROCEDENCIA { get; set; }
        }

        /// <summary>
        /// Para leer la tabla ALIASNUMERODET_TH con los campos necesarios
        /// </summary>
        public class AliasNumero
        {
            /// <summary>
            /// Filled from the same-named columns by ObtenerFondosAlias, one instance per row of
            /// the alias detail table.
            /// </summary>
            public string CODALIASNUMERO { get; set; }
            public string CODSALIDA { get; set; }
            public string CODENTRADA { get; set; }
        }
        /// <summary>
        /// campos colección Concepto
        /// </summary>
        public class ColeccionConcepto
        {
            /// <summary>
            /// Filled by ObtenerConceptosReajustesExcluir, one instance per concept row of the
            /// requested collection.
            /// </summary>
            public string CODCOLECCION { get; set; }
            public string CODCONCEPTO { get; set; }
            public string SIGNO { get; set; }
            public string CLASECONCEPTO { get; set; }
        }
        #endregion
        /// <summary>
        /// Método para inicialiar los parámetros del proceso interfaz TOL.
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>        
        public void Inicializar(string ParamXML,
            long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // The flags are kept in the b-prefixed fields so that later steps of the process can
            // read them after this call returns.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // The request tracker is built on the same Motor used for queries, and the request is
            // set to the in-process state with an initial message before any work starts.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Obtiene el valor de un parámetro que viene en el xml
        /// </summary>
        /// <param name="iIndex">Indice del Parámetro XML</param>
        /// <returns>Valor en su propio Tipo de datos</returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal iParam;
            object oReturn;
            string tipoDato;

            // The stored XML is loaded again on every call, so Inicializar must have set sParamXML
            // first, and each lookup costs a full parse.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            // Only the first PeticionReporte element is read. The index picks the Param child of
            // its Params node, so an index past the last Param yields a null node and a
            // NullReferenceException.
            XmlNode peticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];

            XmlNode prmNodo = peticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal, or the call throws before the value is read.
            iParam = decimal.Parse(prmNodo.SelectSingleNode("Cod").InnerText);
            tipoDato = prmNodo.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" is parsed as a date with a four-digit year, then month, then day. With a
            // null provider the slashes match the current culture's date separator.
            if (tipoDato == "F")
                oReturn = DateTime.ParseExact(prmNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oReturn = prmNodo.SelectSingleNode("Valor").InnerText.ToString();

            // Any type code other than "F" returns the raw Valor text as a string, so callers must
            // cast to the type they expect.
            return oReturn;
        }

        /// <summary>
        /// Appends every alias detail row for the given alias code to the list. Rows already in the
        /// list are kept, so calling it twice with the same code duplicates entries.
        /// </summary>
        private void ObtenerFondosAlias(string AliasNumeroDet, List<AliasNumero> lista)
        {
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();

                using (IDbCommand cmdObtener = Motor.CrearCommand(cnBD))
                {
                    // A null code becomes an empty string, and each single quote is doubled so the
                    // value stays inside the SQL literal; for example A'B is sent as 'A''B'.
                    cmdObtener.CommandText =
                        @"SELECT CODALIASNUMERO, CODENTRADA, CODSALIDA 
                            FROM ALIASNUMERODET_TH 
                            WHERE CODALIASNUMERO = '" + (AliasNumeroDet ?? string.Empty).Replace("'", "''") + "'";                    
                    // Each row becomes one AliasNumero, with all three columns converted through
                    // ToString.
                    var drProvincia = Motor.EjecutarReader(cmdObtener);
                    while (drProvincia.Read())
                    {
                        lista.Add(new AliasNumero
                        {
                            CODALIASNUMERO = drProvincia["CODALIASNUMERO"].ToString(),
                            CODENTRADA = drProvincia["CODENTRADA"].ToString(),
                            CODSALIDA = drProvincia["CODSALIDA"].ToString(),
                        });                                                                                      
                    }
                }
                cnBD.Close();
                cnBD.Dispose();
            }
        }

        /// <summary>
        /// Loads every concept of the given collection with its sign and class into the list,
        /// appending to whatever it already holds. The same null and quote handling as the alias
        /// query applies to CodColeccion.
        /// </summary>
        private void ObtenerConceptosReajustesExcluir(string CodColeccion,List<ColeccionConcepto> lista)
        {
            using (cnBD = Motor.CrearConnection())
            {
                cnBD.Open();

                using (IDbCommand cmdObtener = Motor.CrearCommand(cnBD))
                {
                    cmdObtener.CommandText =
                        @"SELECT CODCOLECCION, CODCONCEPTO, SIGNO,CLASECONCEPTO 
                            FROM COLECCIONCONCEPTO_TCL 
                            WHERE CODCOLECCION = '" + (CodColeccion ?? string.Empty).Replace("'", "''") + "'";
                    // One ColeccionConcepto is added per row read; an unknown collection code adds
                    // nothing and leaves the list unchanged.
                    var drProvincia = Motor.EjecutarReader(cmdObtener);
                    while (drProvincia.Read())
                    {
                        lista.Add(new ColeccionConcepto
                        {
                            CODCOLECCION = drProvincia["CODCOLECCION"].ToString(),
                            CODCONCEPTO = drProvincia["CODCONCEPTO"].ToString(),
                            SIGNO = drProvincia["SIGNO"].ToString(),
                            CLASECONCEPTO = drProvincia["CLASECONCEPTO"].ToString(),
                        });
                    }
                }
                cnBD.Close();
                cnBD.Dispose();
            }
        }
    }
}
