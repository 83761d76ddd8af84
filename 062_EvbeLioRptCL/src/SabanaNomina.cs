/*
 * Builds a tab-separated payroll report for one payroll run: one header line, then one line per
 * employee link with identity columns, optional fund affiliation cells and per-concept amounts
 * with group totals. Ejecutar first runs a grouped query of liquidation amounts, and Pivote turns
 * it into a table keyed by NumVinculacion whose columns are named "type:concept". The header and
 * each detail line are built from that same column order, so header cells and data cells line up.
 * Fund columns come from request parameter 2 and are queried per employee on a second connection.
 * Inicializar must run before Ejecutar, because it loads the request parameters and the status
 * helper that every later step reads.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inicializar stores the call options, deserializes the request and marks it in process.
    /// Ejecutar then writes the file, inserts it and sets the final state: Terminado, or Cancelado
    /// when an exception is caught.
    /// </summary>
    public class SabanaNomina : BaseBD, IArchivosPLanos
    {
        #region Definiciones
        /// <summary>
        /// Raw request XML as given to Inicializar; the rest of the code reads the deserialized
        /// oPeticionReporte instead.
        /// </summary>
        private string sParamXML = "";
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        /// <summary>
        /// Identifier of the request whose status every CambiarEstado call updates.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// Connection for the pivot and main queries. ConstruirEncabezado also assigns a new
        /// connection to this field while Ejecutar's using block is still running, so after the
        /// header is built the field refers to that connection.
        /// </summary>
        public IDbConnection cnBD;
        /// <summary>
        /// Used only for the per-employee fund query; ConstruirDetalleFondos opens and closes it
        /// once for each employee.
        /// </summary>
        public IDbConnection cnBD2;
        /// <summary>
        /// Read from configuration in Ejecutar. "S" makes the pivot and main queries use
        /// CODCENTROCOSTOENCARGO as the cost center whenever VD.CODENCARGO is set, and it changes
        /// how liquidation rows are joined to the link detail.
        /// </summary>
        private string EsEncargoCentroCosto;

        /// <summary>
        /// When true, every output line, header included, goes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to file initialization and to both insert calls.
        /// </summary>
        private bool bArchivoBase;

        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request. The parameter positions used are: 0 payroll code, 1 concept
        /// collection, 2 comma list of fund type codes, 3 cost center prefix, 4 scheme group.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        #endregion

        #region Constructor

        public SabanaNomina(Motor MotorBD)
            : base(MotorBD)
        {
            // base.GetType() returns the runtime type, so these are this object's own name and
            // namespace, for example "SabanaNomina" and "EvbeLio.Rpt.CL". sModulo takes the last
            // two characters, "CL" in that case, and is passed to the error logger.
            this.sNombreClase = base.GetType().Name;
            sEspacioNombres = base.GetType().Namespace;
            this.sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// The argument is ignored. This overload lets the report be started through a delegate
        /// that takes one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Returns the position at which a newly added column should sit so that columns from
        /// ColumnaInicio onward stay in ascending name order. The new column is already at the end,
        /// so the scan stops on it at the latest. Example: with [key, "D:2", "I:1", "F:3"(new)],
        /// "D:2" compares below "F:3" and "I:1" compares above it, so the result is 2 and "F:3"
        /// lands between them. String.Compare here is culture-sensitive.
        /// </summary>
        private int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int iCol;
            for (iCol = ColumnaInicio; iCol < dt.Columns.Count; iCol++)
            {
                if (String.Compare(dt.Columns[iCol].ColumnName, NuevaColumna) >= 0)
                    break;
            }
            return iCol;
        }

        /// <summary>
        /// Turns reader rows of (key, column name, amount) into one DataRow per key with a decimal
        /// column for each distinct name. It groups only consecutive rows, so the reader must be
        /// ordered by its first column; amounts for a repeated name under one key are summed.
        /// Example: (100,"I:1",50), (100,"D:2",10), (200,"I:1",30) gives columns [key, D:2, I:1],
        /// with row 100 holding 10 and 50 and row 200 holding 0 and 30. An empty reader yields a
        /// table with only the key column.
        /// </summary>
        public DataTable Pivote(IDataReader drDatos)
        {
            DataTable Tabla = new DataTable("Pivote");
            DataRow NuevaFila = null;
            string sNomActividad;
            int ColIndice = 0, ColDato = 1;

            // The key column is typed string, so keys are stored in their string form.
            Tabla.Columns.Add(drDatos.GetName(ColIndice), Type.GetType("System.String"));

            if (drDatos.Read())
            {
                // The previous key starts as "", so the first key read opens a new row; Terminar
                // ends the loop once the reader runs out.
                string IndActividadAnterior = "";
                string IndActividad = drDatos.GetValue(ColIndice).ToString();
                bool Terminar = false;

                while (!Terminar)
                {
                    // A new row is created only when the key changes; while the key stays the
                    // same, amounts go into the same NuevaFila.
                    if (IndActividad != IndActividadAnterior)
                    {
                        NuevaFila = Tabla.NewRow();
                        NuevaFila[ColIndice] = IndActividad;
                    }

                    sNomActividad = drDatos.GetValue(ColDato).ToString();
                    // A name seen for the first time becomes a new decimal column and is moved
                    // into sorted position among the value columns.
                    if (!Tabla.Columns.Contains(sNomActividad))
                    {
                        DataColumn dcNuevaCol = Tabla.Columns.Add(sNomActividad, Type.GetType("System.Decimal"));
                        dcNuevaCol.SetOrdinal(OrdinalColumna(Tabla, 1, sNomActividad));
                        // DefaultValue is set after the column is added, so rows already in the
                        // table get DBNull in this column rather than 0;
                        // ConstruirDetalleConTotales reads DBNull as zero. Rows created later by
                        // NewRow start at 0. The current row was created before the column
                        // existed, so it is set to 0 explicitly.
                        dcNuevaCol.DefaultValue = 0;
                        NuevaFila[sNomActividad] = 0;
                    }

                    // Adds the third reader column, the query's Sum(Valor), so that duplicate
                    // names under one key accumulate.
                    NuevaFila[sNomActividad] = (decimal)NuevaFila[sNomActividad] + drDatos.GetDecimal(2);

                    IndActividadAnterior = IndActividad;
                    // Reads one row ahead to find out whether the current key's group has ended.
                    // At end of data the key becomes "", so the last row still differs from the
                    // previous key and is added.
                    if (drDatos.Read())
                        IndActividad = drDatos.GetValue(ColIndice).ToString();
                    else
                    {
                        IndActividad = "";
                        Terminar = true;
                    }

                    // A row is attached to the table only after its group is complete.
                    if (IndActividad != IndActividadAnterior)
                        Tabla.Rows.Add(NuevaFila);
                }
            }

            return Tabla;
        }

        private string ConstruirDetalleConTotales(DataTable dt, DataRow dr)
        {
            string[] arrColumnas;
            decimal ToI;
            decimal Ing, Des, Ap, Rec, Prov;
            Ing = Des = Ap = Rec = Prov = 0;
            string sIng, sDes, sAp, sRec, sProv, sN, sF;
            sIng = sDes = sAp = sRec = sProv = sN = sF = "";

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                if (dr[i] != DBNull.Value) ToI = (decimal)dr[i]; else ToI = decimal.Zero;

                // A prefix other than the seven listed falls through the switch and writes
                // nothing; the pivot query only returns these seven types.
                arrColumnas = dt.Columns[i].ColumnName.Split(new char[] { ':' });
                switch (arrColumnas[0])
                {
                    case "I":
                        Ing = Ing + ToI;
                        if (ToI != decimal.Zero)
                            sIng = sIng + ToI.ToString() + "\t"; 
                        else 
                            sIng = sIng + " " + "\t";
                        break;
                    case "D":
                        Des = Des + ToI;
                        if (ToI != decimal.Zero)
                            sDes = sDes + ToI.ToString() + "\t";
                        else
                            sDes = sDes + " " + "\t";
                        break;
                    case "A":
                        Ap = Ap + ToI;
                        if (ToI != decimal.Zero)
                            sAp = sAp + ToI.ToString() + "\t";
                        else
                            sAp = sAp + " " + "\t";
                        break;
                    case "R":
                        Rec = Rec + ToI;
                        if (ToI != decimal.Zero)
                            sRec = sRec + ToI.ToString() + "\t";
                        else
                            sRec = sRec + " " + "\t";
                        break;
                    case "P":
                        Prov = Prov + ToI;
                        if (ToI != decimal.Zero)
                            sProv = sProv + ToI.ToString() + "\t";
                        else
                            sProv = sProv + " " + "\t";
                        break;
                    case "N":
                        if (ToI != decimal.Zero)
                            sN = sN + ToI.ToString() + "\t";
                        else
                            sN = sN + " " + "\t";
                        break;
                    case "F":
                        if (ToI != decimal.Zero)
                            sF = sF + ToI.ToString() + "\t";
                        else
                            sF = sF + " " + "\t";
                        break;
                }
            }
            // The totals are written even when a group has no columns, as 0, so every line has the
            // same fixed total cells. N and F amounts are listed but feed no total.
            return sN + sF + sIng + Ing.ToString() + "\t" + sDes + Des.ToString() + "\t" + (Ing - Des).ToString() + "\t" + sAp + Ap.ToString() + "\t" + sRec + Rec.ToString() + "\t" + (Ap - Rec).ToString() + "\t" + (Ing + Ap - Rec).ToString() + "\t" + sProv + Prov.ToString();
        }

        /// <summary>
        /// Keeps only the comma-separated entries that parse as invariant-culture numbers and
        /// writes each back in invariant form, for example " 3, x,10" becomes "3,10". With no
        /// usable entry it returns "NULL", so the IN (...) lists built from it still parse and
        /// match no rows.
        /// </summary>
        private string FiltrarCodigosNumericos(string sCodigos)
        {
            StringBuilder sbCodigos = new StringBuilder();
            foreach (string sCodigo in (sCodigos ?? "").Split(new char[] { ',' }))
            {
                decimal dCodigo;
                if (decimal.TryParse(sCodigo, NumberStyles.Number, CultureInfo.InvariantCulture, out dCodigo))
                {
                    if (sbCodigos.Length > 0)
                        sbCodigos.Append(",");
                    sbCodigos.Append(dCodigo.ToString(CultureInfo.InvariantCulture));
                }
            }
            return sbCodigos.Length > 0 ? sbCodigos.ToString() : "NULL";
        }

        /// <summary>
        /// Builds the header text that follows the fixed identity columns. It walks the pivot
        /// columns the same way as ConstruirDetalleConTotales, so each header cell sits above its
        /// value. A value column's header is the concept code after ':', so "I:105" becomes "105".
        /// When ValidarSiFondoValido is true, the text starts with two headers per fund type, to
        /// match the Nit and Tercero cells written by ConstruirDetalleFondos.
        /// </summary>
        private string ConstruirEncabezado(DataTable dt, bool ValidarSiFondoValido)
        {
            string[] arrColumnas;

            string sIng, sDes, sAp, sRec, sProv, sN, sF;
            sIng = ""; sDes = ""; sAp = ""; sRec = ""; sProv = ""; sN = ""; sF = "";

            for (int i = 1; i < dt.Columns.Count; i++)
            {
                arrColumnas = dt.Columns[i].ColumnName.Split(new char[] { ':' });
                switch (arrColumnas[0])
                {
                    case "I":
                        sIng = sIng + arrColumnas[1] + "\t";
                        break;
                    case "D":
                        sDes = sDes + arrColumnas[1] + "\t";
                        break;
                    case "A":
                        sAp = sAp + arrColumnas[1] + "\t";
                        break;
                    case "R":
                        sRec = sRec + arrColumnas[1] + "\t";
                        break;
                    case "P":
                        sProv = sProv + arrColumnas[1] + "\t";
                        break;
                    case "N":
                        sN = sN + arrColumnas[1] + "\t";
                        break;
                    case "F":
                        sF = sF + arrColumnas[1] + "\t";
                        break;
                }

            }
            string sTipoFondo = "";
            if (ValidarSiFondoValido)
            {
                // Fund types come from request parameter 2, when the request includes that
                // parameter.
                string sCodFondoTipo = FiltrarCodigosNumericos(oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : ""); 
                // Opens its own connection for the fund type names. Because the using assigns it
                // to the cnBD field, code that reads cnBD after this call sees this connection.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    using (IDbCommand dcSelFondoTipo = Motor.CrearCommand(cnBD))
                    {
                        // The codes pass through FiltrarCodigosNumericos, so the list holds only
                        // numeric literals or NULL. Ordering by code gives the same sequence as
                        // the numeric sort in ConstruirDetalleFondos.
                        dcSelFondoTipo.CommandText = @" Select FondoTipo From fondotipo_tpp Where CodFondoTipo in (" + sCodFondoTipo + ") Order by CodFondoTipo";

                        IDataReader drFondosTipo = Motor.EjecutarReader(dcSelFondoTipo);
                        while (drFondosTipo.Read())
                        {
                            // Each fund type yields a header pair, "Nit <name>" and "Fondo
                            // <name>".
                            sTipoFondo = sTipoFondo + "Nit " + drFondosTipo["FondoTipo"].ToString() + "\t";
                            sTipoFondo = sTipoFondo + "Fondo " + drFondosTipo["FondoTipo"].ToString() + "\t";
                        }
                    }
                    cnBD.Close();
                    cnBD.Dispose();
                }
            }

            // Fund headers come first. The totals headers are fixed labels placed exactly where
            // the detail line writes its computed totals.
            return sTipoFondo + sN + sF + sIng + "Total Ingresos" + "\t" + sDes + "Total Deducciones" + "\t" + "Neto a Pagar" + "\t" + sAp + "Total Aportes" + "\t" + sRec + "Total Recuperaciones" + "\t" + "Neto Aportes" + "\t" + "Costo Empleado (I+A-R)" + "\t" + sProv + "Total Provisiones" + "\t";
        }
        /// <summary>
        /// Matches against the parameter list with its entries trimmed. Returns -1 when absent.
        /// </summary>
        private int BuscarIndiceTipoFondo(String[] sCodFondoTipo, String TipoFondo)
        {
            for (int i = 0; i < sCodFondoTipo.Length; i++)
            {
                if (sCodFondoTipo[i].Trim() == TipoFondo)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Writes Nit and Tercero for each requested fund type in CodFondoTipo order, as the header
        /// does. A type with no affiliation writes two empty cells so later columns do not
        /// shift. If an employee has more than one row for a type, the last one read wins.
        /// </summary>
        private string ConstruirDetalleFondos(IDbCommand dcSelFondo, decimal CodEmpleado, DateTime Fecha)
        {
            string sFondos = "";
            try
            {
                
                IDataReader drFondos;
                // Parameter 2 is split and sorted numerically so that slot order matches the
                // header, for example "10,3" gives ["3","10"]. sRespFondos has one slot per entry.
                string sCodFondoTipo = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : ""; 
                string[] sAuxCodFondoTipo = sCodFondoTipo.Split(new char[] { ',' });
                Array.Sort(sAuxCodFondoTipo, (a, b) => decimal.Parse(a).CompareTo(decimal.Parse(b)));
                string[] sRespFondos = new string[sAuxCodFondoTipo.Length];

                // The connection is opened for each employee and closed in finally, so the next
                // call starts from a closed connection.
                cnBD2.Open();

                // The command text was set once by PrepararSentenciaFondoTipo; only the parameter
                // values change from one employee to the next.
                Motor.ValorParam(dcSelFondo, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSelFondo, "Fecha", Fecha);
                drFondos = Motor.EjecutarReader(dcSelFondo);

                while (drFondos.Read())
                {
                    // Relies on each returned CodFondoTipo matching one trimmed entry of the
                    // parameter text.
                    int posicionCodFondoTipo = BuscarIndiceTipoFondo(sAuxCodFondoTipo, drFondos["CodFondoTipo"].ToString());

                    sRespFondos[posicionCodFondoTipo] = drFondos["Nit"].ToString() + "\t" + drFondos["Tercero"].ToString();
                }
                for (int FondoPos = 0; FondoPos < sRespFondos.Length; FondoPos++)
                {
                    if (sRespFondos[FondoPos] != null)
                    {
                        sFondos = sFondos + sRespFondos[FondoPos] + "\t";
                    }
                    else
                    {
                        sFondos += "\t\t";
                    }
                }
            }
            finally
            {
                if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
            }
            return sFondos;
        }
        /// <summary>
        /// Selects distinct employee-link rows for the payroll run, joined to employee, cost
        /// center, position, scheme, scheme group and liquidation. CodNomina and Esquemas are
        /// equality tests, and CentroCosto is a prefix match because '%' is appended. Each
        /// parameter is created while the text is built and given its value afterwards. With
        /// EsEncargoCentroCosto "S", LB joins VD by NumVinculacion alone, the cost center is the
        /// encargo one when VD.CODENCARGO is set, and liquidation rows must match VD's
        /// VinculacionDet. Otherwise LB, VD and the liquidation rows share VinculacionDet, and the
        /// liquidation cost center must equal VD's.
        /// </summary>
        private void PrepararSentenciaPrincipal(IDbCommand dcSel, string codNomina, string CodCentroCosto, string Esquema)
        {
            dcSel.CommandText = @"Select distinct 
                                    LB.CodNomina, 
                                    LB.FechaFin,
                                    E.NumDocumento, 
                                    E.CodEmpleado, 
                                    V.NumVinculacion, 
                                    E.Empleado, 
                                    CC.CodCentroCosto, 
                                    CC.CentroCosto, 
                                    VD.CodCargoEmpresa, 
                                    CE.CargoEmpresa, 
                                    ES.Esquema, 
                                    LB.FechaFin,
                                    VD.grado,
                                    VD.gradoEncargo,
                                    CE.cargoEmpresa AS CargoEncargo
                                    from
                                    LiquidacionBase_TCL LB 
                                    Inner Join VinculacionDet_TPP VD on LB.NumVinculacion = VD.NumVinculacion " + (EsEncargoCentroCosto.Equals("S") ? "" : " AND LB.VinculacionDet = VD.VinculacionDet ") + @"
                                    Inner Join Vinculacion_TPP V on VD.NumVinculacion = V.NumVinculacion
                                    Inner Join Empleado_VIPP E on V.CodEmpleado = E.CodEmpleado
                                    Inner Join CentroCosto_TPP CC on " + (EsEncargoCentroCosto.Equals("S") ? " CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END = CC.CodCentroCosto " : " VD.CodCentroCosto = CC.CodCentroCosto ") + @"Inner Join CargoEmpresa_tpp CE on VD.CodCargoEmpresa = CE.CodCargoEmpresa
                                    Inner Join Esquema_TCL ES on VD.CodEsquema = ES.CodEsquema
                                    Inner Join Dependencia_TEO D On VD.CodDependencia = D.CodDependencia                                    
                                    Inner join EsquemaGrupoDET_TCL ED on ES.CodEsquema = ED.CodEsquema
                                    Inner Join EsquemaGrupo_TCL EG on EG.CodEsquemaGrupo = ED.CodEsquemaGrupo
                                    Inner Join Procesoliquidacion_Tcl Proliq on Proliq.codnomina=LB.codnomina
                                    --- modifico
                                    Inner Join Liquidacion_Tcl Liq_Tcl1 on Liq_Tcl1.codnomina=LB.codnomina 
                                    and
                                    LB.NumVinculacion = Liq_Tcl1.NumVinculacion  " + (EsEncargoCentroCosto.Equals("S") ? " AND VD.VinculacionDet = Liq_Tcl1.VinculacionDet " : " AND LB.VinculacionDet = Liq_Tcl1.VinculacionDet ") + (EsEncargoCentroCosto.Equals("S") ? "" : " and  Liq_Tcl1.CodCentroCosto= VD.CODCENTROCOSTO ") +
                                    " Where " + @"
                                    LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") + @"
                                    and EG.CODESQUEMAGRUPO= " + Motor.CrearParam(dcSel, "Esquemas") + @" AND CC.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcSel, "CentroCosto") + Motor.Sql.Concat() + "'%' ";
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            Motor.ValorParam(dcSel, "CentroCosto", CodCentroCosto);
            Motor.ValorParam(dcSel, "Esquemas", Esquema);
        }

        /// <summary>
        /// Selects the fund's Nit, Tercero and fund type for one employee's affiliations that are
        /// active on a date: effective on or before it and not disaffiliated before it. The date
        /// parameter is created once and referenced again by name, so one value serves both
        /// comparisons. The rows are limited to the numeric codes of parameter 2 and ordered by
        /// type.
        /// </summary>
        private void PrepararSentenciaFondoTipo(IDbCommand dcSelFondo)
        {
             string sCodFondoTipo = FiltrarCodigosNumericos(oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : ""); 
            dcSelFondo.CommandText =
                        @"Select T.Nit,T.Tercero, FE.CodFondoTipo
									From FondoXEmpleado_tpp FE
									    Inner Join Terceros_TCL T On FE.CodFondo = T.CodTercero						
									Where CodEmpleado = " + Motor.CrearParam(dcSelFondo, "CodEmpleado") + @" And FechaEfectiva <= " + Motor.CrearParam(dcSelFondo, "Fecha", DbType.Date, 0) + @" And (FechaDesafiliacion >= " + Motor.NombreParam("Fecha") + @" Or FechaDesafiliacion Is Null) And CodFondoTipo In (" + sCodFondoTipo + ") order by CodFondoTipo";
        }
        /// <summary>
        /// Sums liquidation values per employee link and concept. Each concept column is named
        /// TipoConcepto + ':' + CodConcepto, for example "I:105", which is the form Pivote,
        /// ConstruirEncabezado and ConstruirDetalleConTotales expect. Types I, D, A, R and P are
        /// always included; N and F only when the concept belongs to the collection from parameter
        /// 1. Order By 1 sorts by NumVinculacion, which Pivote needs in order to group rows.
        /// </summary>
        private void PrepararSentenciaPivote(IDbCommand dcSelPivote, string codNomina,string CodCentroCosto)
        {
            string sCodColeccion = oPeticionReporte.ResultadoParametro(1) != DBNull.Value ? oPeticionReporte.ResultadoParametro(1).ToString() : ""; 
            dcSelPivote.CommandText = 
             @"Select 
                                                L.NumVinculacion , 
                                                TipoConcepto" + Motor.Sql.Concat() + Motor.Sql.Cadena(":") + Motor.Sql.Concat() + @" CodConcepto ColPiv, 
                                                Sum(Valor) 
                                         From Liquidacion_TCL L";

            // In encargo mode the link detail is joined so that the cost center filter below can
            // use the encargo center when VD.CODENCARGO is set.
            if (EsEncargoCentroCosto.Equals("S"))
                dcSelPivote.CommandText += " INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET ";

            dcSelPivote.CommandText +=
                                       @" Where 
                                              CodNomina = " + Motor.CrearParam(dcSelPivote, "CodNomina") + @"  AND " + (EsEncargoCentroCosto.Equals("S") ? " CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODCENTROCOSTOENCARGO ELSE VD.CODCENTROCOSTO END " : " L.CodCentroCosto ") +
                                              @" LIKE " + Motor.CrearParam(dcSelPivote, "CentroCosto") + Motor.Sql.Concat() + @"'%' 
                                               And (TipoConcepto In ('I','D','A','R','P') Or (TipoConcepto In ('N','F') 
                                                    And Exists (Select *
                                                                 From ColeccionConcepto_tcl CC
                                                                 Where CC.CodConcepto = L.CodConcepto And CC.CodColeccion = " + Motor.CrearParam(dcSelPivote, "CodColeccion") + @"))) 
                                                    Group By L.NumVinculacion,L.TipoConcepto,L.CodConcepto 
                                                    Order By 1";
            Motor.ValorParam(dcSelPivote, "CodNomina", codNomina);
            Motor.ValorParam(dcSelPivote, "CodColeccion", sCodColeccion);
            Motor.ValorParam(dcSelPivote, "CentroCosto", CodCentroCosto);
        }

        public void Ejecutar()
        {
            HerramientasReportes oHRpt = new HerramientasReportes(this.Motor);

            // Must be set before either Preparar method runs, since it selects the join variant of
            // both queries.
            EsEncargoCentroCosto = this.Motor.LeerConfiguracion(6921, "N").ToString();

            using (cnBD = Motor.CrearConnection())
            {
                using (cnBD2 = Motor.CrearConnection())
                {
                    try
                    {
                        String sCodNomina = oPeticionReporte.ResultadoParametro(0).ToString();
                        string sCodCentroCosto = oPeticionReporte.ResultadoParametro(3).ToString();
                        string sEsquema = oPeticionReporte.ResultadoParametro(4).ToString();
                        string sFormato = oPeticionReporte.Formato;

                        DataTable dtPivote;
                        using (IDbCommand dcSelPivote = Motor.CrearCommand(cnBD))
                        {
                            // The pivot is read fully into memory and the connection closed before
                            // the main query reuses cnBD.
                            cnBD.Open();
                            PrepararSentenciaPivote(dcSelPivote, sCodNomina, sCodCentroCosto);
                            IDataReader drPivote = Motor.EjecutarReader(dcSelPivote);
                            dtPivote = Pivote(drPivote);
                            cnBD.Close();
                        }

                        // Making the key column the primary key lets each main row find its totals
                        // with Rows.Find by NumVinculacion.
                        DataColumn[] dcLlavePivote = new DataColumn[1];
                        dcLlavePivote[0] = dtPivote.Columns[0];
                        dtPivote.PrimaryKey = dcLlavePivote;

                        using (IDbCommand dcSelPrincipal = Motor.CrearCommand(cnBD))
                        {
                            PrepararSentenciaPrincipal(dcSelPrincipal, sCodNomina, sCodCentroCosto, sEsquema);


                            IDataReader drPrincipal;
                            using (IDbCommand Motor2 = Motor.CrearCommand(cnBD2))
                            {

                                cnBD.Open();
                                // The fund command text is built once here; its parameter values
                                // are set per employee.
                                PrepararSentenciaFondoTipo(Motor2);

                                oHRpt.inicializarGeneracionArchivo(this.sNombreClase, this.sNombreClase + "XML",this.bArchivoBase);
                                StringBuilder Linea = new StringBuilder();

                                // Fund headers and cells are written only when every comma entry
                                // of parameter 2 passes Validar.EsNumero. A single non-numeric
                                // entry drops all fund columns from the header and from every
                                // line.
                                bool ValidarSiFondoValido = true;
                                string sCategoriasFondos = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : ""; 

                                //Valida si en la cadena de CodFondoTipo , hay como minimo un tipo de fondo valido
                                string[] aCategoriasFondos = sCategoriasFondos.Split(new char[] { ',' });
                                for (int i = 0; i < aCategoriasFondos.Length; i++)
                                {
                                    if (!Validar.EsNumero(aCategoriasFondos[i].ToString()))
                                    {
                                        ValidarSiFondoValido = false;
                                        break;
                                    }
                                }
                                string sInicioArchivo = "";
                                // A configuration value of "S" adds CodNomina and the period end
                                // date as two leading columns. The same check is repeated for each
                                // row so that lines keep the header's layout.
                                if (Motor.LeerConfiguracion(6377,"N")=="S")
                                {
                                    sInicioArchivo = "CodNomina\tFecha\tNumDocumento\tCodEmpleado\tNumVinculacion\tEmpleado\tCodCentroCosto\tCentroCosto\tCodCargoEmpresa\tCargoEmpresa\tEsquema\t" + ConstruirEncabezado(dtPivote, ValidarSiFondoValido);
                                }
                                else
                                {
                                    sInicioArchivo = "NumDocumento\tCodEmpleado\tNumVinculacion\tEmpleado\tCodCentroCosto\tCentroCosto\tCodCargoEmpresa\tCargoEmpresa\tEsquema\t" + ConstruirEncabezado(dtPivote, ValidarSiFondoValido);

                                }

                                Linea.Append(sInicioArchivo);

                                if (bCterEspeciales)
                                    Linea = oHRpt.ReemplazarCaracteresEspeciales(Linea);

                                // The header is written before the main query runs.
                                oHRpt.EscribirLinea(Linea, true, false);

                                drPrincipal = Motor.EjecutarReader(dcSelPrincipal);

                                while (drPrincipal.Read())
                                {
                                    Linea.Clear();
                                    if (Motor.LeerConfiguracion(6377, "N") == "S")
                                    {
                                        // FechaFin is parsed from its string form and written as
                                        // yyyy-MM-dd, so only the date part appears.
                                        Linea.Append(
                                                  drPrincipal["CodNomina"].ToString() + "\t" +
                                                  ((DateTime)DateTime.Parse(drPrincipal["FechaFin"].ToString())).ToString("yyyy-MM-dd") + "\t" +
                                                  drPrincipal["NumDocumento"].ToString() + "\t" +
                                                  drPrincipal["CodEmpleado"].ToString() + "\t" +
                                                  drPrincipal["NumVinculacion"].ToString() + "\t" +
                                                  drPrincipal["Empleado"].ToString() + "\t" +
                                                  drPrincipal["CodCentroCosto"].ToString() + "\t" +
                                                  drPrincipal["CentroCosto"].ToString() + "\t" +
                                                  drPrincipal["CodCargoEmpresa"].ToString() + "\t" +
                                                  drPrincipal["CargoEmpresa"].ToString() + "\t" +
                                                  drPrincipal["Esquema"].ToString() + "\t");
                                    }
                                    else
                                    {
                                        Linea.Append(
                                                drPrincipal["NumDocumento"].ToString() + "\t" +
                                                drPrincipal["CodEmpleado"].ToString() + "\t" +
                                                drPrincipal["NumVinculacion"].ToString() + "\t" +
                                                drPrincipal["Empleado"].ToString() + "\t" +
                                                drPrincipal["CodCentroCosto"].ToString() + "\t" +
                                                drPrincipal["CentroCosto"].ToString() + "\t" +
                                                drPrincipal["CodCargoEmpresa"].ToString() + "\t" +
                                                drPrincipal["CargoEmpresa"].ToString() + "\t" +
                                                drPrincipal["Esquema"].ToString() + "\t");

                                    }

                                    // Fund cells follow the fixed columns, matching the header,
                                    // where fund headers come before the concept headers.
                                    if (ValidarSiFondoValido)
                                    {
                                        Linea.Append(ConstruirDetalleFondos(Motor2, (decimal)drPrincipal["CodEmpleado"], (DateTime)drPrincipal["FechaFin"]));
                                    }

                                    // A link with no amounts in the pivot gets no concept or total
                                    // cells.
                                    DataRow SumasPivote = dtPivote.Rows.Find(drPrincipal["NumVinculacion"]);
                                    if (SumasPivote != null)
                                        Linea.Append(ConstruirDetalleConTotales(dtPivote, SumasPivote));

                                     oHRpt.GenerarNodoGuia(drPrincipal);

                                    if (bCterEspeciales)
                                        Linea = oHRpt.ReemplazarCaracteresEspeciales(Linea);

                                    oHRpt.EscribirLinea(Linea, true, false);

                                }

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                                oHRpt.TerminarGeneracionArchivo();

                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando Archivo");
                                // The format check ignores case. XLSX turns the tab-separated text
                                // into a workbook with a sheet named "Datos"; any other format
                                // inserts the text file with the extension "txt".
                                if (sFormato.ToUpper() == "XLSX")
                                {
                                    String sRutaArchivo = oHRpt.TextToExcel('\t', "SabanaNomina", "Datos");
                                    oHRpt.InsertarArchivo(this.bArchivoBase, CodPeticion, sRutaArchivo);
                                }
                                else
                                {
                                    oHRpt.InsertarArchivoPlano(this.bArchivoBase, CodPeticion, "txt");
                                }
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                                
                            }
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        // Both catch blocks do the same thing: the request is left Cancelado with
                        // the text returned by EventoCatch, and the exception is not passed on to
                        // the caller.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, 
                                                 UtilHGPrc.EventoCatch(Motor, ex, this.sModulo, this.sEspacioNombres + "."  + this.sNombreClase));
                    }
                    catch (Exception ex)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado,
                                                 UtilHGPrc.EventoCatch(Motor, ex, this.sModulo, this.sEspacioNombres + "."  + this.sNombreClase));
                    }
                    finally
                    {
                        // Closes whatever the fields refer to at this point, if it is still open.
                        if (cnBD.State == ConnectionState.Open) cnBD.Close();
                        if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It creates bdPeticion, marks the request in process and
        /// deserializes the XML into oPeticionReporte, which Ejecutar and the Preparar methods
        /// read. The status update comes before deserialization, so the request is already marked
        /// in process if the XML fails to load.
        /// </summary>
        public void Inicializar(string ParamXML,long pCodPeticion, bool CterEspeciales,bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }

        #endregion

    }
}
