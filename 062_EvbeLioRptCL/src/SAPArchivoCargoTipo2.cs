/*
 * Builds a fixed-width text file for one payroll, position type, origin group and cost-centre
 * prefix. Concepts configured in INTCONSAP concept groups are summed under their group alias, and
 * all other concepts appear under their own code. Inicializar stores the request XML, the request
 * id and two flags, then marks the request as in process. Ejecutar reads its filters through
 * ResultadoParametro, runs one UNION query and writes each row in a single layout. When income
 * minus deductions is not zero, an NPAGO line with that net follows. The file is then stored as
 * TXT and the request finished, or set to Error with the exception text if the try block throws.
 */
using System;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Realiza agrupamiento de la consulta
    /// </summary>
    public class SAPArchivoCargoTipo2 : BaseBD, IArchivosPLanos
    {
        #region Declaraciones
        private readonly HerramientasReportes _prcHerramientas;
        /// <summary>
        /// Not readonly, because Inicializar replaces it with a new instance before marking the
        /// request in process.
        /// </summary>
        private PeticionBD _bdPeticion;
        private readonly UtilHG _funcion;

        /// <summary>
        /// Assigned by the using block in Ejecutar, so the finally block can check whether it is
        /// still open.
        /// </summary>
        private System.Data.IDbConnection _cnBd;
        private long _codPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool _cteresEspeciales;
        private bool _archivoBase;

        /// <summary>
        /// Parsed again on every ResultadoParametro call, which happens six times per run, for
        /// positions 0 to 5.
        /// </summary>
        private string _paramXML = "";
        #endregion

        #region Constructores
        /// <summary>
        /// Only the helpers are created here. The request id, XML and flags arrive later through
        /// Inicializar.
        /// </summary>
        public SAPArchivoCargoTipo2(Motor MotorBD) : base(MotorBD)
        {
            _prcHerramientas = new HerramientasReportes(Motor);
            _bdPeticion = new PeticionBD(Motor);
            _funcion = new UtilHG();
        }
        #endregion
        #region Metodos de procesamiento

        /// <summary>
        /// The argument is ignored; this overload only forwards to Ejecutar().
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// There is one layout, so no layout parameter is read. Terminado is set only after the
        /// file has been ended and stored, and exceptions inside the try block become an Error
        /// state carrying x.ToString().
        /// </summary>
        public void Ejecutar()
        {
            String arch = "SAPArchivoCargoTipo";	//nombre del reporte
            String archDes = "SAPArchivoCargoTipo";	//descripcion del reporte
            string valor = String.Empty;
            string iconnomina = String.Empty;
            string iconcodigo = String.Empty;
            System.Text.StringBuilder lineaTotal = new StringBuilder();
            decimal totalValor;

            try
            {
                using (_cnBd = Motor.CrearConnection())
                {
                    _cnBd.Open();

                    // File generation starts before the query runs and is ended by
                    // TerminarGeneracionArchivo after the last line.
                    _prcHerramientas.inicializarGeneracionArchivo(arch, archDes, _archivoBase);

                    totalValor = 0;

                    using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                    {
                        // The first branch sums concepts in a group under INTCONSAP, under the
                        // group alias. A group applies when its variable1, variable2 and variable3
                        // equal the effective position type, the scheme and the concept class. The
                        // second branch lists every other concept under its own code. A row is
                        // left out of the second branch only when an INTCONSAP group matched it
                        // in the first. UNION merges
                        // rows equal in all five columns into one. ORDER BY takes the first
                        // branch's column names, so grupoalias also sorts concept codes. The
                        // second branch uses NombreParam, so both branches share one value per
                        // parameter.
                        cmd.CommandText =
                            "SELECT " +
                            "   gc.grupoalias, " +
                            "   l.tipoconcepto, " +
                            "   t.nit, " +
                            "   t.dv, " +
                            "   SUM(l.valor) valor " +
                            "FROM Liquidacion_TCL l " +
                            " INNER JOIN LiquidacionBase_TCL lb ON l.codnomina = lb.codnomina " +
                            " AND l.numvinculacion = lb.numvinculacion " +
                            " INNER JOIN VinculacionDet_TPP vd ON lb.numvinculacion = vd.numvinculacion " +
                            " AND lb.vinculaciondet = vd.vinculaciondet " +
                            " INNER JOIN VinculacionCargoEmpresa_VIPP vc ON vd.numvinculacion = vc.numvinculacion " +
                            " AND vd.vinculaciondet = vc.vinculaciondet " +
                            " INNER JOIN GrupoConcepto_TCL gc ON gc.codpadre = 'INTCONSAP' " +
                            " INNER JOIN GrupoConceptoDet_TCL gcd ON gc.codgrupoconcepto = gcd.codgrupoconcepto " +
                            " LEFT JOIN Terceros_TCL t on l.codtercero = t.codtercero " +
                            "WHERE l.tipoconcepto IN ('I', 'D') " +
                            "AND l.codnomina = " + Motor.CrearParam(cmd, "CodNomina") + " " +
                            "AND vd.codcentrocosto LIKE " + Motor.CrearParam(cmd, "CodCentroCosto") + Motor.Sql.Concat() + "'%' " +
                            "AND (CASE WHEN vc.codencargo IS NULL THEN vc.codcargotipo ELSE vc.codcargotipoencargo END = " 
                                        + Motor.CrearParam(cmd, "CodCargoTipo") +
                                        " OR " + Motor.NombreParam("CodCargoTipo") + " = '9') " +
                            "AND EXISTS ( " +
                            " SELECT 1 " +
                            " FROM GrupoProcedenciaDet_TCL p " +
                            " WHERE p.codprocedencia = l.codprocedencia " +
                            " AND p.codgrupoprocedencia = " + Motor.CrearParam(cmd, "CodGrupoProcedencia") + " " +
                            ") " +
                            "AND CASE WHEN vc.codencargo IS NULL THEN vc.codcargotipo ELSE vc.codcargotipoencargo END = gc.variable1 " +
                            "AND l.codesquema = gc.variable2 " +
                            "AND l.claseconcepto = gc.variable3 " +
                            "AND l.codconcepto = gcd.codconcepto " +
                            "AND l.claseconcepto = gcd.claseconcepto " +
                            "GROUP BY gc.grupoalias, l.tipoconcepto, t.nit, t.dv " +
                            "UNION " +
                            "SELECT " +
                            "   l.codconcepto, " +
                            "   l.tipoconcepto, " +
                            "   t.nit, " +
                            "   t.dv, " +
                            "   SUM(l.valor) valor " +
                            "FROM Liquidacion_TCL l " +
                            " INNER JOIN LiquidacionBase_TCL lb ON l.codnomina = lb.codnomina " +
                            " AND l.numvinculacion = lb.numvinculacion " +
                            " INNER JOIN VinculacionDet_TPP vd ON lb.numvinculacion = vd.numvinculacion " +
                            " AND lb.vinculaciondet = vd.vinculaciondet " +
                            " INNER JOIN VinculacionCargoEmpresa_VIPP vc ON vd.numvinculacion = vc.numvinculacion " +
                            " AND vd.vinculaciondet = vc.vinculaciondet " +
                            " LEFT JOIN Terceros_TCL t on l.codtercero = t.codtercero " +
                            "WHERE l.tipoconcepto IN ('I', 'D') " +
                            "AND l.codnomina = " + Motor.NombreParam("CodNomina") + " " +
                            "AND vd.codcentrocosto LIKE " + Motor.NombreParam("CodCentroCosto") + Motor.Sql.Concat() + "'%' " +
                            "AND (CASE WHEN vc.codencargo IS NULL THEN vc.codcargotipo ELSE vc.codcargotipoencargo END = " 
                                        + Motor.NombreParam("CodCargoTipo") +
                                        " OR " + Motor.NombreParam("CodCargoTipo") + " = '9') " +
                            "AND EXISTS ( " +
                            " SELECT 1 " +
                            " FROM GrupoProcedenciaDet_TCL p " +
                            " WHERE p.codprocedencia = l.codprocedencia " +
                            " AND p.codgrupoprocedencia = " + Motor.NombreParam("CodGrupoProcedencia") + " " +
                            ") " +
                            "AND NOT EXISTS ( " +
                            " SELECT 1 " +
                            " FROM GrupoConcepto_TCL gc " +
                            " INNER JOIN GrupoConceptoDet_TCL gcd ON gc.codgrupoconcepto = gcd.codgrupoconcepto " +
                            " WHERE gc.codpadre = 'INTCONSAP' " +
                            " AND gcd.codconcepto = l.codconcepto " +
                            " AND gcd.claseconcepto = l.claseconcepto " +
                            " AND gc.variable1 = CASE WHEN vc.codencargo IS NULL THEN vc.codcargotipo ELSE vc.codcargotipoencargo END " +
                            " AND gc.variable2 = l.codesquema " +
                            " AND gc.variable3 = l.claseconcepto " +
                            ") " +
                            "GROUP BY l.codconcepto, l.tipoconcepto, t.nit, t.dv " +
                            "ORDER BY " +
                            "   tipoconcepto DESC, " +
                            "   grupoalias, " +
                            "   nit";
                        // Parameter positions are 0 payroll, 1 position type, where '9' matches
                        // all types, 2 origin group and 3 cost-centre prefix.
                        Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CodCargoTipo", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "CodGrupoProcedencia", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(3));
                        // The command runs on the connection opened above, inside the same using
                        // block.
                        cmd.Connection = _cnBd;

                        using (System.Data.IDataReader rd = cmd.ExecuteReader())
                        {
                            // Parameters 4 and 5 are read once and right-padded to 16 and 10
                            // characters for every line.
                            iconnomina = _funcion.RPad(ResultadoParametro(4).ToString(), 16, ' ');
                            iconcodigo = _funcion.RPad(ResultadoParametro(5).ToString(), 10, ' ');
                            while (rd.Read())
                            {
                                // Columns 2 and 3 are nit and dv. If either is null, the
                                // third-party field becomes 16 blanks.
                                if (rd.IsDBNull(2) || rd.IsDBNull(3))
                                    valor = _funcion.RPad(" ", 16, ' ');
                                else
                                    valor = _funcion.RPad(rd.GetDecimal(2) + rd.GetDecimal(3).ToString(), 16, ' ');
                                // GetString requires the type column to come back as text.
                                // Example: I 2000 then D 750 leave totalValor at 1250.
                                if (rd.GetString(1).Equals("I"))
                                    totalValor += rd.GetDecimal(4);
                                else
                                    totalValor -= rd.GetDecimal(4);

                                lineaTotal.Clear();
                                lineaTotal.Append(iconnomina);
                                // Column 0 holds either the group alias or the concept code,
                                // padded to six characters.
                                lineaTotal.Append(_funcion.RPad(rd.GetString(0), 6, ' '));
                                lineaTotal.Append(valor);
                                // The amount is right-aligned in 16 characters, in the decimal's
                                // ToString form.
                                lineaTotal.Append(_funcion.LPad(rd.GetDecimal(4).ToString(), 16, ' '));
                                // The sign column comes from Decode on the type, given D, '-' and
                                // a blank.
                                lineaTotal.Append(_funcion.Decode(rd.GetString(1), new[] { "D", "-", " " }));
                                // The code column comes from Decode on the type, given D, ten
                                // blanks and the padded code from parameter 5.
                                lineaTotal.Append(_funcion.Decode(rd.GetString(1), new[] { "D", _funcion.RPad(" ", 10, ' '), iconcodigo }));
                                // When every field fits its width and the sign is one character, a
                                // line is 16+6+16+16+1+10+26 = 91 characters.
                                lineaTotal.Append(_funcion.RPad(" ", 26, ' '));

                                // The helper returns a builder that replaces lineaTotal, so later
                                // Clear calls act on that returned instance.
                                if (_cteresEspeciales)
                                    lineaTotal = _prcHerramientas.ReemplazarCaracteresEspeciales(lineaTotal);
                                // The guide node comes from the reader's current row, so it is
                                // made for query rows only and not for the NPAGO line.
                                _prcHerramientas.GenerarNodoGuia(rd);
                                _prcHerramientas.EscribirLinea(lineaTotal, true, false, 0);

                            }
                            // Skipped when income and deductions cancel exactly. In the example
                            // above, the line carries 1250.
                            if (totalValor != 0)
                            {
                                lineaTotal.Clear();

                                lineaTotal.Append(iconnomina);
                                // The six-character literal fills the six-character concept
                                // column.
                                lineaTotal.Append("NPAGO ");
                                lineaTotal.Append(_funcion.RPad(" ", 16, ' '));
                                // A negative net keeps its own minus sign from ToString, ahead of
                                // the fixed '-' column.
                                lineaTotal.Append(_funcion.LPad(totalValor.ToString(), 16, ' '));
                                lineaTotal.Append("-");
                                // These 10 and 26 blanks give the NPAGO line the same 91-character
                                // width as a detail line.
                                lineaTotal.Append(_funcion.RPad(" ", 10, ' '));
                                lineaTotal.Append(_funcion.RPad(" ", 26, ' '));

                                if (_cteresEspeciales)
                                    lineaTotal = _prcHerramientas.ReemplazarCaracteresEspeciales(lineaTotal);
                                _prcHerramientas.EscribirLinea(lineaTotal, true, false, 0);
                            }
                        }
                    }
                    // The file must be ended before InsertarArchivoPlano stores it as TXT for the
                    // request.
                    _prcHerramientas.TerminarGeneracionArchivo();
                    _prcHerramientas.InsertarArchivoPlano(_archivoBase, _codPeticion, "TXT");
                    //Cambiamos el estado de la Petición
                    _bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception x)
            {
                //En caso de error dejamos el estado en E
                _bdPeticion.CambiarEstado(_codPeticion, enumPeticionEstado.Error, x.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on normal exit, so this
                // closes it only if it is still open.
                if (_cnBd != null && _cnBd.State.Equals(System.Data.ConnectionState.Open))
                    _cnBd.Close();
            }
        }

        /// <summary>
        /// Stores the values Ejecutar needs and at once marks the request as in process with the
        /// text Iniciando....
        /// </summary>
        public void Inicializar(String paramXML, long codPeticion, bool cteresEspeciales, bool archivoBase)
        {
            _paramXML = paramXML;
            _codPeticion = codPeticion;
            _cteresEspeciales = cteresEspeciales;
            _archivoBase = archivoBase;
            _bdPeticion = new PeticionBD(Motor);
            _bdPeticion.CambiarEstado(codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the Param at zero-based position index under the first
        /// PeticionReporte/Params, as a DateTime when TipoDato is F and as the raw text otherwise.
        /// An index past the last Param gives a null node, and a NullReferenceException follows.
        /// </summary>
        private object ResultadoParametro(int index)
        {
            decimal iCod;
            object resultado;
            String tipoDato;
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(_paramXML);
            XmlNode rootNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // ReSharper disable once PossibleNullReferenceException
            XmlNode paramsNode = rootNode.SelectSingleNode("Params");
            // ReSharper disable once PossibleNullReferenceException
            XmlNode param = paramsNode.SelectNodes("Param")[index];
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once AssignNullToNotNullAttribute
            iCod = Decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            // ReSharper disable once PossibleNullReferenceException
            tipoDato = param.SelectSingleNode("TipoDato").InnerText;
            // ParseExact with a null provider uses the current culture, and '/' in the pattern
            // stands for that culture's date separator.
            if (tipoDato.Equals("F"))
                resultado = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = param.SelectSingleNode("Valor").InnerText;
            return resultado;
        }

        #endregion
    }
}
