/*
 * Looks up single descriptive values in the payroll database by code, and builds and runs the
 * payroll consultation queries. All of it goes through one connection, which the constructor
 * creates with Motor.CrearConnection and Dispose releases. The lookup methods run one scalar query
 * each through Motor.LeerEscalar and return its result. ConsultaNomina builds a parameterized
 * query for a detail (D), per-concept (C) or per-link (E) view, returns the loaded DataTable and
 * leaves a literal-valued copy of the SQL in dSql. ConstruirConsultaNominaHistorica fills
 * dsConsultaNomina, which DataSourceConsultaNomina reads, so it must be called first.
 */
using System;
using System.Data;
using System.Linq;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.CL.BD
{
    public class ClasesGeneralesBD : BaseBD
    {
        /// <summary>
        /// Connection shared by every command this class builds. Dispose sets it to null, so any
        /// method called after Dispose passes a null connection to Motor.CrearCommand.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Command shared by ConsultaNomina and ConstruirConsultaNominaHistorica. Each call
        /// replaces it with a new command and disposes it after loading.
        /// </summary>
        IDbCommand dcSelConsultaNomina;
        /// <summary>
        /// Adapter over dcSelConsultaNomina; only ConstruirConsultaNominaHistorica creates and uses
        /// it.
        /// </summary>
        IDbDataAdapter daConsultaNomina;
        /// <summary>
        /// Holds the ConsultaNomina table loaded by ConstruirConsultaNominaHistorica. It stays null
        /// until that method or a caller assigns it.
        /// </summary>
        public DataSet dsConsultaNomina;
        /// <summary>
        /// Set by ConsultaNomina to a copy of its SQL in which the filter values are written as
        /// literals rather than parameters. In the C and E views the sums are also truncated with
        /// TruncNumeric2.
        /// </summary>
        public string dSql;
        public ClasesGeneralesBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
        }

        /// <summary>
        /// The connection is disposed only when disposing is true, but the field is cleared in both
        /// cases before the base class does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
            }
            cnBD = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// First rejects codes containing an apostrophe or Ñ, then returns the name only for
        /// concepts whose Activo flag is 'S'.
        /// </summary>
        public string ValidaConcepto(string CodConcepto)
        {
            CarateresNoValidos(CodConcepto);
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Concepto From Concepto_TCL  Where CodConcepto =" + Motor.CrearParam(dcSel, "CodConcepto", CodConcepto) + " and Activo = 'S' ";
                return (string)Motor.LeerEscalar(dcSel, "");

            }
        }

        public string ValidaCiudad(decimal CodCiudad)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The decimal code is written into the SQL text with ToString rather than passed
                // as a parameter.
                dcSel.CommandText = "select Ciudad from Ciudad_TH where CodCiudad=" + CodCiudad.ToString();
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
        public string ValidaCodNomina(string CodNomina)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Nomina From ProcesoLiquidacion_TCL Where CodNomina =" + Motor.CrearParam(dcSel, "CodNomina", CodNomina);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
        public string ValidaConceptoGrupo(string CodConceptoGrupo)
        {
            // This uses the LeerEscalar overload that takes SQL text, so no command is created on
            // cnBD here. The code is quoted as a literal by Motor.Sql.Cadena.
            string cConcepto = "Select ConceptoGrupo From ConceptoGrupo_TCL Where CodConceptoGrupo =" + Motor.Sql.Cadena(CodConceptoGrupo);
            string cConceptoGrupo = (string)Motor.LeerEscalar(cConcepto, "");
            return cConceptoGrupo;
        }
        public string ValidaTercero(decimal CodTercero)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Tercero From Terceros_TCL Where CodTercero =" + Motor.CrearParam(dcSel, "CodTercero", CodTercero);
                // ToString is used instead of a string cast, so a value that is not a string comes
                // back as its text form.
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
        public string ValidaDiagnostico(string Diagnostico)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select DIAGNOSTICOTIPO From DIAGNOSTICOTIPO_TCL Where CODDIAGNOSTICOTIPO =" + Motor.CrearParam(dcSel, "CODDIAGNOSTICOTIPO", Diagnostico);
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
        public string ValidaIPS(decimal CodEntidadIPS)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select ENTIDADSALUD From ENTIDADSALUD_TSS Where CODENTIDADSALUD =" + Motor.CrearParam(dcSel, "CODENTIDADSALUD", CodEntidadIPS);
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
        /// <summary>
        /// Builds the historical payroll query (Estado 'H') for three options: D reads detail rows
        /// from ConsNominaHisXDetalle_VICL, C gives totals per concept and E gives totals per
        /// employee. The result is loaded into the ConsultaNomina table of a new ConsultaNominaDs.
        /// Each filter is added only when its argument's ToString is not empty, so a null argument
        /// throws NullReferenceException.
        /// </summary>
        public void ConstruirConsultaNominaHistorica(string Opcion, object FechaIni, object FechaFin, object CodNomina, object CodGrupoProcedencia, object CodConcepto, object CodEmpleado, string TipoConcepto)
        {
            string Consulta = "";
            if (Opcion == "D")
                Consulta = "Select CodEmpleado, Empleado, CodConcepto, Concepto, Cantidad, ValorInicial, Fecha, Nomina";
            else if (Opcion == "C")
                Consulta = "Select L.CodConcepto CodConcepto, Concepto, Sum(Valor) Cantidad, Sum(ValorIni) ValorInicial, max(Fecha) Fecha";
            else if (Opcion == "E")
                Consulta = "Select Empleado, Sum(Valor) Cantidad, Sum(ValorIni)ValorInicial, Max(Fecha) Fecha";

            // D reads one view, while C and E join the liquidation, concept and employee tables.
            // The column list chosen above must therefore match this FROM clause.
            if (Opcion == "D")
                Consulta += " From  ConsNominaHisXDetalle_VICL L Where Estado='H'";
            else
            {
                Consulta += " From Liquidacion_TCL L, Concepto_TCL C, Empleado_VIPP E " +
                    " Where  C.CodConcepto = L.CodConcepto and " +
                    "   L.CodEmpleado = E.CodEmpleado and Estado = 'H'";
            }

            // Dates are written as literals through Motor.Sql.Fecha, and either bound may be given
            // without the other.
            if (FechaIni.ToString() != "")
                Consulta = Consulta + " and    L.Fecha >= " + Motor.Sql.Fecha(FechaIni.ToString());
            if (FechaFin.ToString() != "")
                Consulta = Consulta + " and    L.Fecha <= " + Motor.Sql.Fecha(FechaFin.ToString());
            // CodNomina is matched through DividirParaLike on column L.CodNomina rather than by an
            // equality test.
            if (CodNomina.ToString() != "")
                Consulta = Consulta + " and " + Motor.Sql.DividirParaLike(CodNomina.ToString(), "L.CodNomina");
            if (CodGrupoProcedencia.ToString() != "")
                Consulta = Consulta + " and exists (Select * From  GrupoProcedenciaDet_TCL GPD " +
                " Where L.CodProcedencia = GPD.CodProcedencia and " +
                "  GPD.CodGrupoProcedencia = " + Motor.Sql.Cadena(CodGrupoProcedencia.ToString()) + ")";
            if (CodConcepto.ToString() != "")
                Consulta = Consulta + " and   L.CodConcepto =" + Motor.Sql.Cadena(CodConcepto.ToString());
            if (CodEmpleado.ToString() != "")
                Consulta = Consulta + " and L.CodEmpleado = " + Motor.Sql.Cadena(CodEmpleado.ToString());

            if (TipoConcepto != "(todo)")
                Consulta = Consulta + " and   L.TipoConcepto = " + Motor.Sql.Cadena(TipoConcepto.ToString());

            // Order by 1,3 sorts on the first and third selected columns. For C these are
            // CodConcepto and Cantidad; for E they are Empleado and ValorInicial.
            if (Opcion == "C")
                Consulta += " Group By L.CodConcepto,Concepto Order by 1,3 ";
            if (Opcion == "E")
                Consulta += " Group By Empleado Order By 1,3";

            // A new command, typed dataset and adapter are created on every call, replacing those
            // left by the previous call.
            dcSelConsultaNomina = Motor.CrearCommand(cnBD);
            dsConsultaNomina = new ConsultaNominaDs();
            daConsultaNomina = Motor.CrearDataAdapter(dcSelConsultaNomina);

            dcSelConsultaNomina.CommandText = Consulta;

            // Fills the ConsultaNomina table. The command and the dataset are then disposed, while
            // dsConsultaNomina keeps the reference that DataSourceConsultaNomina reads.
            Motor.CargarDatos(dsConsultaNomina, daConsultaNomina, "ConsultaNomina", true);
            dcSelConsultaNomina.Dispose();
            dsConsultaNomina.Dispose();
        }

        /// <summary>
        /// Builds and runs the current payroll consultation against LIQUIDACION_TCL, or against
        /// LIQUIDACIONPROYECTADA_TCL when esNominaProyectadaPensionados is true, and returns the
        /// rows in a new DataTable. Opcion picks the view and sets ColValor to the zero-based index
        /// of the value column. Every filter is appended twice: as a parameter on the command and
        /// as a literal in dSql. Both texts must be kept in step whenever a filter changes.
        /// </summary>
        public DataTable ConsultaNomina(
            string Opcion, string PeriodoMes, string CodConcepto, string CodNomina, string NumVinculacion,
            string TipoConcepto, string CodGrupoProcedencia, string CodGrupoEsquema, ref int ColValor,
            string FechaIni, string FechaFin, string usuario = "", string codConceptoGrupo = "", string codEstadoPensionado = "",
            bool esNominaProyectadaPensionados = false
            )
        {
            string Consulta = "";
            string Orden = "";
            dcSelConsultaNomina = Motor.CrearCommand(cnBD);

            // The headers for the link number and link name come from configurable labels and fall
            // back to fixed text when a label is blank.
            string NumVinculacionEtiq = Motor.LeerEtiqueta("PPVINNumVinculacion", "");
            NumVinculacionEtiq = !string.IsNullOrWhiteSpace(NumVinculacionEtiq) ? NumVinculacionEtiq : "NumVinculación";

            string VinculacionEtiq = Motor.LeerEtiqueta("PPVINVinculacion", "");
            VinculacionEtiq = !string.IsNullOrWhiteSpace(VinculacionEtiq) ? VinculacionEtiq : "Vinculación";

            // A non-blank value replaces the whole default ordering of the D view, so it must
            // contain its own ORDER BY clause.
            string configuracionOrdenDetalle = Motor.LeerConfiguracion2EF("CONNOM_ORDDET", "");

            string tablaLiquidacion = "LIQUIDACION_TCL";
            if (esNominaProyectadaPensionados)
            {
                tablaLiquidacion = "LIQUIDACIONPROYECTADA_TCL";
            }

            if (Opcion == "D")
            {
                // Index 6 is Valor. The six columns before it are link number, link name, concept
                // type, concept code, concept class and concept.
                ColValor = 6;
                // The CTE reads configuration 6263; when that value is 'S', Fecha shows
                // VT.RETIROFECHA instead of L.FECHA. Cuotas is the cuotas_frcl result followed by
                // L.valornovocasional in parentheses when that value is not null. On SQL Server
                // the number is converted to VARCHAR first, because it cannot be concatenated to
                // text otherwise. The PENSIONADO_TPP and PENSION_TPP joins are added only when
                // usuario or codEstadoPensionado is given, and the collection join only when
                // codConceptoGrupo is given. WHERE 1 = 1 lets every later filter start with "and".
                Consulta = @"
                    WITH Configuracion AS (
                        SELECT configuracion
                        FROM configuracion_th
                        WHERE codconfiguracion = 6263
                    )
                    SELECT V.NumVinculacion as """+ NumVinculacionEtiq +@""",
                           V.Vinculacion as """ + VinculacionEtiq + @""",
                           L.TipoConcepto as ""Tipo Concepto"",
                           L.CodConcepto as ""Código Concepto"",
                           L.ClaseConcepto as ""Clase Concepto"",
                           C.Concepto as ""Concepto"",
                           " + Motor.Sql.TruncNumeric2("L.Valor") + @" as ""Valor"",
                           L.CodNomina as ""Código Nómina"",
                           CASE 
                               WHEN (SELECT configuracion FROM Configuracion) = 'S' THEN VT.RETIROFECHA 
                               ELSE L.FECHA 
                           END as ""Fecha"",
                           " + Motor.Sql.Owner() + @"cuotas_frcl(L.codnomina, V.numvinculacion, C.codconcepto, " + Motor.Sql.Owner() + @"configuracion_frh(1014), L.valortotal, L.valoracumulado, L.valornovperiodica)
                           " + Motor.Sql.Concat() + @" 
                           CASE
                               WHEN (L.valornovocasional IS NOT NULL) THEN ' ('" + Motor.Sql.Concat() + @" " + ((Motor.Certificado.TipoBD == EnumTipoBD.SqlServer) ? " CONVERT(VARCHAR, L.valornovocasional) " : " L.valornovocasional ") + Motor.Sql.Concat() + @" ')' ELSE '' 
                           END as ""Cuotas""
                    FROM Vinculacion_VIPP V
                    JOIN " + tablaLiquidacion + @" L ON L.NUMVINCULACION = V.NUMVINCULACION
                    JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                    JOIN Vinculacion_TPP VT ON L.NUMVINCULACION = VT.NUMVINCULACION" + (!(string.IsNullOrWhiteSpace(usuario) && string.IsNullOrWhiteSpace(codEstadoPensionado)) ? @" JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION INNER JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION" : "") + (!string.IsNullOrWhiteSpace(codConceptoGrupo) ? @" JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = " + Motor.CrearParam(dcSelConsultaNomina, "codConceptoGrupo", codConceptoGrupo) + @" AND L.CODCONCEPTO = CC.CODCONCEPTO" : "") + @"
                    WHERE 1 = 1 ";

                // Replace changes the text only where the parameter marker reads
                // @codConceptoGrupo. All later filters are appended to dSql as literals.
                dSql = Consulta.Replace("@codConceptoGrupo", codConceptoGrupo);

                // The default order is link name, then concept type descending, then concept code.
                Orden = " Order by 2,3 DESC,4 ";

                if (!string.IsNullOrWhiteSpace(configuracionOrdenDetalle))
                    Orden = " " + configuracionOrdenDetalle;
            }
            else if (Opcion == "C")
            {
                // Index 4 is the summed Valor, which follows concept type, code, class and name.
                // dSql differs from Consulta only in truncating the sum with TruncNumeric2.
                ColValor = 4;
                Consulta = " Select L.TipoConcepto,L.CodConcepto,L.ClaseConcepto,C.Concepto,sum(L.Valor) Valor " +
                    " From "+tablaLiquidacion+" L,Concepto_TCL C " +
                    " where  C.CodConcepto=L.CodConcepto ";
                dSql = "Select L.TipoConcepto,L.CodConcepto,L.ClaseConcepto,C.Concepto," + Motor.Sql.TruncNumeric2("sum(L.Valor)") + " Valor" +
                    " From " + tablaLiquidacion + " L,Concepto_TCL C" +
                    " where C.CodConcepto=L.CodConcepto ";
                // The GROUP BY is kept in Orden so that it comes after every WHERE filter appended
                // below.
                Orden = " group by L.TipoConcepto,L.CodConcepto,C.Concepto,L.ClaseConcepto order by 1 DESC,2,3,4 ";
            }
            else if (Opcion == "E")
            {
                // Index 4 is the summed Valor, which follows link number, link name, concept type
                // and class.
                ColValor = 4;
                Consulta = " Select V.NumVinculacion AS \"" + NumVinculacionEtiq + "\", V.Vinculacion AS \"" + VinculacionEtiq + "\", L.TipoConcepto, L.ClaseConcepto, sum(L.Valor) Valor " + 
                    " From Vinculacion_VIPP V," + tablaLiquidacion + " L " +
                    " where V.NumVinculacion=L.NumVinculacion ";
                dSql = " Select V.NumVinculacion AS \"" + NumVinculacionEtiq + "\", V.Vinculacion AS \"" + VinculacionEtiq + "\", L.TipoConcepto, L.ClaseConcepto, " + Motor.Sql.TruncNumeric2("sum(L.Valor)") + " Valor " + 
                    " From Vinculacion_VIPP V," +tablaLiquidacion + " L" +
                    " where V.NumVinculacion=L.NumVinculacion ";
                Orden = " group by V.NumVinculacion,V.Vinculacion,L.TipoConcepto,L.ClaseConcepto order by 1,3 DESC,4 ";
            }
            /*Se agregó filtro adicional para traer la data de la proyección filtrando por CodNomina, 
            que corresponde al mes de la consulta.*/
            if (CodNomina == "")
            {
                if (PeriodoMes == "(todo)")
                {
                    Consulta = Consulta + " and L.CodNomina Like " + Motor.CrearParam(dcSelConsultaNomina, "CodNomina", "%");
                    dSql = dSql + " and L.CodNomina Like " + Motor.Sql.Cadena("%");
                }
                else
                {
                    Consulta = Consulta + " and L.CodNomina Like " + Motor.CrearParam(dcSelConsultaNomina, "CodNomina", PeriodoMes + "%");
                    dSql = dSql + " and L.CodNomina Like " + Motor.Sql.Cadena(PeriodoMes + "%");
                }
            }
            else
            {
                // An explicit CodNomina is an exact match, and PeriodoMes is then ignored.
                Consulta = Consulta + " and L.CodNomina = " + Motor.CrearParam(dcSelConsultaNomina, "CodNomina", CodNomina);
                dSql = dSql + " and L.CodNomina = " + Motor.Sql.Cadena(CodNomina);
            }
            if (NumVinculacion != "")
            {
                Consulta = Consulta + " and L.NumVinculacion = " + Motor.CrearParam(dcSelConsultaNomina, "NumVinculacion", NumVinculacion);
                dSql = dSql + " and L.NumVinculacion = " + Motor.Sql.Cadena(NumVinculacion);
            }
            if (CodConcepto != "")
            {
                Consulta = Consulta + " and L.CodConcepto = " + Motor.CrearParam(dcSelConsultaNomina, "CodConcepto", CodConcepto);
                dSql = dSql + " and L.CodConcepto = " + Motor.Sql.Cadena(CodConcepto);
            }
            if (TipoConcepto != "")
            {
                    // ActualizarTipoConcepto turns one quoted comma list into several quoted
                    // values. For example, A,B becomes the filter IN('A','B').
                    Consulta += " and L.TipoConcepto IN(" + ActualizarTipoConcepto(Motor.Sql.Cadena(TipoConcepto)) + ")";
                    dSql += " and L.TipoConcepto IN(" + ActualizarTipoConcepto(Motor.Sql.Cadena(TipoConcepto)) + ")";
            }
            if (CodGrupoEsquema != "")
            {
                Consulta = Consulta + " and Exists(Select * from EsquemaGrupoDet_TCL EGD where EGD.CodEsquema=L.CodEsquema and EGD.CodEsquemaGrupo=" + Motor.CrearParam(dcSelConsultaNomina, "CodGrupoEsquema", CodGrupoEsquema) + " ) ";
                dSql = dSql + " and Exists( Select * from EsquemaGrupoDet_TCL EGD where EGD.CodEsquema=L.CodEsquema and EGD.CodEsquemaGrupo=" + Motor.Sql.Cadena(CodGrupoEsquema) + " ) ";
            }
            if (CodGrupoProcedencia != "")
            {
                Consulta = Consulta + " and Exists(Select * from GrupoProcedenciaDet_TCL EGD where EGD.CodProcedencia=L.CodProcedencia and EGD.CodGrupoProcedencia=" + Motor.CrearParam(dcSelConsultaNomina, "CodGrupoProcedencia", CodGrupoProcedencia) + " ) ";
                dSql = dSql + " and Exists( Select * from GrupoProcedenciaDet_TCL EGD where EGD.CodProcedencia=L.CodProcedencia and EGD.CodGrupoProcedencia=" + Motor.Sql.Cadena(CodGrupoProcedencia) + " )";
            }
            // The date range is applied only when both bounds are given; a single bound on its own
            // is ignored.
            if (FechaIni != "" && FechaFin != "")
            {
                Consulta = Consulta + " and L.Fecha between " + Motor.CrearParam(dcSelConsultaNomina, "FechaIni", Fecha.ParseFecha(FechaIni)) + " And " + Motor.CrearParam(dcSelConsultaNomina, "FechaFin", Fecha.ParseFecha(FechaFin));
                dSql = dSql + " and L.Fecha between " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni)) + " And " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin));
            }
            if (!string.IsNullOrWhiteSpace(usuario))
            {
                // P comes from the join that the D query adds when usuario or codEstadoPensionado
                // is non-blank.
                Consulta = Consulta + " AND P.USUARIOASIGNADO = " + Motor.CrearParam(dcSelConsultaNomina, "usuario", usuario);
                dSql = dSql + " AND P.USUARIOASIGNADO = " + Motor.Sql.Cadena(usuario);
            }
            if (!string.IsNullOrWhiteSpace(codEstadoPensionado))
            {
                // PE comes from that same conditional join in the D query.
                Consulta = Consulta + " AND PE.CODESTADOPENSIONADO = " + Motor.CrearParam(dcSelConsultaNomina, "codEstadoPensionado", codEstadoPensionado);
                dSql = dSql + " AND PE.CODESTADOPENSIONADO = " + Motor.Sql.Cadena(codEstadoPensionado);
            }

            // Orden goes last because for C and E it carries the GROUP BY as well as the ORDER BY.
            Consulta += Orden;
            dSql += Orden;

            DataTable dt = new DataTable();
            dcSelConsultaNomina.CommandText = Consulta;
            Motor.CargarDatos(dt, dcSelConsultaNomina);

            // A comma-separated TipoConcepto appends two new rows holding default values after the
            // loaded data, so the row count is two more than the query returned.
            if (TipoConcepto.Contains(","))
            {
                dt.Rows.Add();
                dt.Rows.Add();
            }

            dcSelConsultaNomina.Dispose();
            return dt;
        }
        /// <summary>
        /// Replaces each comma with ',' so that one quoted literal becomes a list of quoted
        /// literals; for example, 'D,R' becomes 'D','R'. Input without a comma is returned
        /// unchanged.
        /// </summary>
        public string ActualizarTipoConcepto(string cadena)
        {
            if (cadena.Contains(","))
            {
                cadena = cadena.Replace(",", "','");
                return cadena;
            }
            else
            {
                return cadena;
            }
        }
        public string CargaUnidades(string CodConcepto)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Reaches the unit name through the concept's CodUnidadNovedad.
                dcSel.CommandText = "Select UnidadNovedad From Concepto_TCL C, UnidadNovedad_TCL UN " +
                                                    " Where C.CodUnidadNovedad = UN.CodUnidadNovedad " +
                                                    "\tand C.CodConcepto =" + Motor.CrearParam(dcSel, "CodConcepto", CodConcepto);
                return Motor.LeerEscalar(dcSel, "").ToString();
            }
        }
        public object FechaIniFrecuencia_TCL(decimal CodFreceuncia)
        {
            string Consulta = "";
            Consulta = " Select FechaIni from frecuencia_TCL where CodFrecuencia=" + CodFreceuncia.ToString();
            // DBNull.Value is passed as the fallback, so callers must handle a result that is not
            // a date.
            object Valor = Motor.LeerEscalar(Consulta, DBNull.Value);
            return Valor;
        }
        public object FechaFinFrecuencia_TCL(decimal CodFreceuncia)
        {
            string Consulta = "";
            Consulta = " Select FechaFin from frecuencia_TCL where CodFrecuencia=" + CodFreceuncia.ToString();
            object Valor = Motor.LeerEscalar(Consulta, DBNull.Value);
            return Valor;
        }
        public DataTable DataSourceConsultaNomina
        {
            get
            {
                // Throws NullReferenceException while dsConsultaNomina is still null, that is,
                // before ConstruirConsultaNominaHistorica has run.
                return dsConsultaNomina.Tables["ConsultaNomina"];
            }
        }

        public string ValidaUnidadNovedad(string CodUnidadNovedad)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select UnidadNovedad From UnidadNovedad_TCL Where CodUnidadNovedad = " + Motor.CrearParam(dcSel, "CodUnidadNovedad", CodUnidadNovedad);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
        public string ValidaReglaValidacion(string CodReglaValidacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {

                dcSel.CommandText = "Select ReglaValidacion From ReglaValidacion_TCL Where CodReglaValidacion =" + Motor.CrearParam(dcSel, "CodReglaValidacion", CodReglaValidacion);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
        
        public decimal ObtieneVinculacionNovedad(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            string Consulta;
            decimal Registros;

            EVROLIN.HG.Comun.UtilHG UtilHG = new EVROLIN.HG.Comun.UtilHG();
            // Selects the detail whose FechaIni to FechaFin span overlaps the given range,
            // treating a null FechaFin as open-ended, and turns a null CodVinculacionNovedad into
            // 0. For example, a detail starting on day 1 with a null FechaFin overlaps any range
            // that ends on or after day 1.
            Consulta = "Select case when CodVinculacionNovedad is null then 0 else CodVinculacionNovedad end from VinculacionDet_TPP " +
                    "Where NumVinculacion=" + NumVinculacion.ToString() + " and FechaIni<=" + Motor.Sql.Fecha(FechaFin) + " and (FechaFin>= " + Motor.Sql.Fecha(FechaIni) + " or FechaFin is null)";
            Registros = Convert.ToDecimal(Motor.LeerEscalar(Consulta, 0));
            return Registros;
        }

        public int ObtienneNovedadTipo(decimal CodVinculacionNovedad)
        {
            string Consulta = "Select VinculacionNovedadTipo from VinculacionNovedad_TPP where CodVinculacionNovedad=" + CodVinculacionNovedad.ToString();
            // The fallback "0" is what gets parsed when nothing is read.
            int Registros = int.Parse(Motor.LeerEscalar(Consulta, "0").ToString());
            return Registros;
        }
        public object ObtieneMaxFechaVacaionesTomadas(decimal NumVinculacion)
        {
            string Consulta;
            object RegistroFechaFinVaca = DBNull.Value;
            // Max over no matching rows yields SQL NULL, so in that case the caller gets a null
            // value instead of a date.
            Consulta = " Select Max(FechaFin) from VacacionesTomadasDet_TCL where Numvinculacion=" + NumVinculacion.ToString() + " and TipoDisfrute='T'";
            RegistroFechaFinVaca = Motor.LeerEscalar(Consulta, DBNull.Value);
            return RegistroFechaFinVaca;
        }
        
        public string ValidaDominio(string CodDominio)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Dominio From Dominio_TCL Where CodDominio =" + Motor.CrearParam(dcSel, "CodDominio", CodDominio);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }

        public string ValidaEmpleado(decimal CodEmpleado)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Empleado From Empleado_VIPP Where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }

        public string ValidaCentroCosto(string CodCentroCosto)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string valor = "";
                // The code is embedded as a literal through Motor.Sql.Cadena rather than as a
                // parameter. ValidaArea and ValidaCargo work the same way.
                dcSel.CommandText = "Select CentroCosto From CentroCosto_TPP Where CodCentroCosto=" + Motor.Sql.Cadena(CodCentroCosto);
                valor = (string)Motor.LeerEscalar(dcSel, "");
                return valor;
            }
        }

        public string ValidaArea(string CodArea)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string valor = "";
                dcSel.CommandText = "Select Area From Area_tpp Where CodArea=" + Motor.Sql.Cadena(CodArea);
                valor = (string)Motor.LeerEscalar(dcSel, "");
                return valor;
            }
        }

        public string ValidaCargo(string CodCargo)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string valor = "";
                dcSel.CommandText = "Select Cargo From Cargo_TPP Where CodCargo=" + Motor.Sql.Cadena(CodCargo);
                valor = (string)Motor.LeerEscalar(dcSel, "");
                return valor;
            }
        }

        public string ValidaProceso(string CodProcesoLiqDet, string CodNomina, string Estado)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string cDato = "";
                // Returns the process name, followed by the concept group in parentheses when
                // PLD.CODCONCEPTOGRUPO is set; process X with group G gives "X (G)". The detail
                // must belong to payroll CodNomina, and that payroll's header Estado must match.
                dcSel.CommandText = @"SELECT 
                                    (P.PROCESO " + Motor.Sql.Concat() + @" (CASE WHEN PLD.CODCONCEPTOGRUPO IS NULL THEN '' ELSE ' ('" + Motor.Sql.Concat() + @"PLD.CODCONCEPTOGRUPO" + Motor.Sql.Concat() + @"')' END)) PROCESOLIQUIDACIONDET
                                    FROM
                                    PROCESOLIQUIDACIONDET_TCL PLD INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=PLD.CODNOMINA INNER JOIN PROCESO_TCL P ON P.CODPROCESO=PLD.CODPROCESO
                                    WHERE PLD.CODNOMINA = " + Motor.CrearParam(dcSel, "CODNOMINA", CodNomina) +
                                    " AND PL.Estado=" + Motor.CrearParam(dcSel, "ESTADO", Estado) +
                                    " AND PLD.CODPROCESOLIQUIDACIONDET =" + Motor.CrearParam(dcSel, "CODPROCESOLIQDET", CodProcesoLiqDet);
                cDato = (string)Motor.LeerEscalar(dcSel, "");
                return cDato;
            }
        }


        public void CarateresNoValidos(string Valor)
        {
            // Split returns more than one piece whenever an apostrophe or Ñ appears anywhere.
            // "AÑO" splits into "A" and "O" and throws, while an empty string gives one piece and
            // passes. Only uppercase Ñ is checked, so ñ passes, and a null Valor throws
            // NullReferenceException.
            char[] chrArrayInvalido = { char.Parse("'"), 'Ñ' };
            string[] cTextoArreglado = Valor.Split(chrArrayInvalido);
            if (cTextoArreglado.Length > 1)
                throw (new ApplicationException("Existen Caracteres invalidos"));
        }

        public decimal ObetenerCodEmpleado(decimal NumVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select CodEmpleado From Vinculacion_TPP Where NumVinculacion=" + NumVinculacion.ToString();
                // The fallback "0" is what gets parsed to 0 when no employee is read.
                Decimal CodEmpleado = decimal.Parse(Motor.LeerEscalar(dcSel, "0").ToString());
                return CodEmpleado;
            }
        }

        public string ValidaDependencia(string CodDependencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                string cDato = "";
                dcSel.CommandText = "Select DependenciaExt From Dependencia_VIEO Where CodDependencia=" + Motor.CrearParam(dcSel, "CodDependencia", CodDependencia);
                cDato = (string)Motor.LeerEscalar(dcSel, "");
                return cDato;
            }
        }

        public string DarNombreDependenciaSinImportarEstadoActual(string CodDependencia)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Builds the full path from the parent's path returned by DependenciaPath_FIEO,
                // then a slash, then the unit's own name, reading Dependencia_TEO directly.
                dcSel.CommandText = "Select " + Motor.Sql.Owner() + " DependenciaPath_FIEO(CodPadre) " + Motor.Sql.Concat() + " '/' " + Motor.Sql.Concat() +
                                                                                        " Dependencia " +
                                                                                    " From Dependencia_TEO " +
                                                                                    " Where CodDependencia = " + Motor.CrearParam(dcSel, "CodDependencia", CodDependencia);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
        public decimal ValidarConcepto(string CodConcepto, string CodColeccion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Returns 1 when the concept belongs to the collection, and 0 through the fallback
                // when no row matches.
                dcSel.CommandText = "SELECT (CASE WHEN CC.CODCONCEPTO IS NOT NULL THEN 1 ELSE 0 END)EXISTE " +
                    "FROM COLECCIONCONCEPTO_TCL CC " +
                    "WHERE CODCOLECCION=" + Motor.CrearParam(dcSel, "CodColeccin", CodColeccion) + " AND CODCONCEPTO=" + Motor.CrearParam(dcSel, "CodConcepto", CodConcepto);
                return decimal.Parse(Motor.LeerEscalar(dcSel, "0").ToString());
            }
        }
        public string ValidarBancoSucursal(string codBancoSucursal, bool validarExistencia = false)
        {
            // The numeric check runs before any query and throws for a non-numeric code. With
            // validarExistencia true, a blank result also throws; otherwise the blank result is
            // returned as is.
            if (!Validar.EsNumero(codBancoSucursal))
                throw (new ApplicationException("El código no es válido"));
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "SELECT BANCOSUCURSALEXT FROM BANCOSUCURSAL_VH WHERE CODBANCOSUCURSAL = " + Motor.CrearParam(dcSel, "codBancoSucursal", codBancoSucursal);
                string bancoSucursalExt = Motor.LeerEscalar(dcSel, "").ToString();
                if (validarExistencia && string.IsNullOrWhiteSpace(bancoSucursalExt))
                    throw (new ApplicationException("No existe un registro con el código " + codBancoSucursal));
                return bancoSucursalExt;
            }
        }
        public string ValidarJuzgado(string codJuzgado, bool validarExistencia = false)
        {
            if (!Validar.EsNumero(codJuzgado))
                throw (new ApplicationException("El código no es válido"));
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Only TERCEROS_TCL rows with TIPO 'J' are considered.
                dcSel.CommandText = "SELECT TERCERO FROM TERCEROS_TCL WHERE CODTERCERO = " + Motor.CrearParam(dcSel, "codJuzgado", codJuzgado) + " AND TIPO = 'J'";
                string juzgado = Motor.LeerEscalar(dcSel, "").ToString();
                if (validarExistencia && string.IsNullOrWhiteSpace(juzgado))
                    throw (new ApplicationException("No existe un registro con el código " + codJuzgado));
                return juzgado;
            }
        }

        public string ValidaUsuario(string usuario)
        {
            using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // The user name is embedded as a literal through Motor.Sql.Cadena.
                dcSel.CommandText = "SELECT DESCRIPCIONUSUARIO FROM USUARIO_TH WHERE USUARIO = " + Motor.Sql.Cadena(usuario);
                return (string)Motor.LeerEscalar(dcSel, "");
            }
        }
    }
}
