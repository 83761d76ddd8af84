/*
 * Builds a tab-separated payroll spreadsheet for one payroll run: a header line, then one line per
 * employee record with personal and position data, fund affiliations and the amount of each
 * liquidated concept, grouped with totals. Inicializar deserializes the request and must run
 * before Ejecutar, because Ejecutar reads the request parameters and the status helper it sets up.
 * Ejecutar loads concept sums, pivots them with Pivote into one row per NumVinculacion and one
 * column per "type:code" pair, and loads three lookup tables for day counts and percentages. The
 * header and every detail line walk the same pivot columns, so ConstruirEncabezado and
 * ConstruirDetalleConTotales must emit matching cells per column. Lines are written through
 * HerramientasReportes, and the finished file is stored against the request code.
 */
using System;
using System.Data;
using System.Linq;
// Utilidades
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Data.Common;
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report job driven through IArchivosPLanos: Inicializar receives the request XML and options,
    /// and Ejecutar (directly or through the thread entry overload) writes the file and moves the
    /// request through its states.
    /// </summary>
    public class SabanaNominaV3 : BaseBD, IArchivosPLanos
    {

        #region "Atributos Clase"

        /// <summary>
        /// Class name, module code and namespace, combined in the error source passed to
        /// UtilHGPrc.EventoCatch; the class name also names the generated file.
        /// </summary>
        private string sNombreClase; private string sModulo; private string sEspacioNombres;
        /// <summary>
        /// Request code whose state is updated during generation and under which the file is
        /// inserted.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// bCterEspeciales makes every written line go through ReemplazarCaracteresEspeciales;
        /// bArchivoBase is passed unchanged to file initialisation and insertion.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Main connection, assigned by Ejecutar and also reassigned inside ConstruirEncabezado
        /// when fund headers are read.
        /// </summary>
        public System.Data.IDbConnection cnBD;
        private string sParamXML = "";
        /// <summary>
        /// dt2, dt3 and dt4 hold the day-count, range-percentage and periodic-percentage lookups
        /// loaded once per run and passed to ConstruirDetalleConTotales for every employee.
        /// </summary>
        private DataTable dt, dt2, dt3, dt4;

        //Conexion para Fondos
        public System.Data.IDbConnection cnBD2;

        /// <summary>
        /// Created in Inicializar; every state change of the request goes through it.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized request; positional parameters are 0 payroll code, 1 concept collection, 2
        /// comma-separated fund types, 3 cost-centre prefix, 4 schema group.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        #endregion "Atributos Clase"

        //constructor
        public SabanaNominaV3(Motor MotorBD) : base(MotorBD)
        {
            // sNombreClase becomes the output file name and the XML guide name (with "XML"
            // appended) in Ejecutar.
            sNombreClase = this.GetType().Name;
            // The module code is the last two characters of the namespace:
            // "EvbeLio.Rpt.CL" gives "CL".
            sEspacioNombres = this.GetType().Namespace; sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        //Hilos
        public void Ejecutar(object o)
        {
            // Thread-start overload; the state object is ignored.
            Ejecutar();
        }

        /// <summary>
        /// Returns the first index at or after ColumnaInicio whose column name sorts at or after
        /// NuevaColumna, or the column count if none does. Because the new column was already
        /// appended, the loop reaches it at the latest, so the result never exceeds its current
        /// index. Example: columns [key, D:05, I:01, A:02] with A:02 new gives 1, since "D:05"
        /// compares at or after "A:02".
        /// </summary>
        private int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int Ordinal;
            for (Ordinal = ColumnaInicio; Ordinal < dt.Columns.Count; Ordinal += 1)
                if (string.Compare(dt.Columns[Ordinal].ColumnName, NuevaColumna) >= 0)
                    break;
            return Ordinal;
        }

        /// <summary>
        /// Turns a reader of (key, column name, amount) rows into a table with one row per key and
        /// one decimal column per distinct name. The reader must be sorted by column 0: a row is
        /// added only when the key changes, so a key appearing again later would produce a second
        /// row. Example: (101,"I:01",200), (101,"D:05",10), (102,"I:01",150) gives columns key,
        /// D:05, I:01; row 101 holds 10 and 200, row 102 holds DBNull for D:05 and 150. An empty
        /// reader returns a table with only the key column.
        /// </summary>
        public DataTable Pivote(IDataReader drDatos)
        {
            DataTable dtPivote = new DataTable("Pivote");
            // The key column is typed string whatever the source type, and becomes the primary key
            // used for Rows.Find in Ejecutar.
            dtPivote.Columns.Add(drDatos.GetName(0), Type.GetType("System.String"));
            DataRow drPivote = null;

            if (drDatos.Read())
            {
                string TmpCodInd, TmpCodAnt;
                // TmpCodAnt starts empty so the first key always opens a new row.
                TmpCodAnt = ""; TmpCodInd = drDatos.GetValue(0).ToString();

                bool bFin = false;
                while (!bFin)
                {
                    // A new row is created only when the key changes; amounts for the same key
                    // keep accumulating into the same detached row.
                    if (TmpCodInd != TmpCodAnt) { drPivote = dtPivote.NewRow(); drPivote[0] = TmpCodInd; }
                    string TmpColu = drDatos.GetValue(1).ToString();
                    if (!dtPivote.Columns.Contains(TmpColu))
                    {
                        // Columns are inserted in name order so all concepts of one type letter
                        // sit together, sorted by code, which is the order the header and detail
                        // builders rely on.
                        DataColumn dcXA = dtPivote.Columns.Add(TmpColu, Type.GetType("System.Decimal"));
                        dcXA.SetOrdinal(OrdinalColumna(dtPivote, 1, TmpColu));
                        // The default is set after the column exists, so rows already added to the
                        // table hold DBNull in it; ConstruirDetalleConTotales reads DBNull as
                        // zero.
                        dcXA.DefaultValue = 0;
                        // The current row must hold 0 here, otherwise the decimal cast on the next
                        // addition would fail on DBNull.
                        drPivote[TmpColu] = 0;
                    }

                    // Adds rather than assigns, so several reader rows with the same key and
                    // column are summed.
                    drPivote[TmpColu] = (Decimal)drPivote[TmpColu] + drDatos.GetDecimal(2);

                    TmpCodAnt = TmpCodInd;
                    // At the end of the reader the key becomes empty, which differs from the last
                    // key and forces the final row to be added below.
                    if (drDatos.Read()) TmpCodInd = drDatos.GetValue(0).ToString();
                    else { TmpCodInd = ""; bFin = true; }

                    //veirificamos si cambio el codigo del concepto 
                    if (TmpCodInd != TmpCodAnt)
                        dtPivote.Rows.Add(drPivote);
                }//fin while
            }
            return dtPivote;
        }

        private string ConstruirDetalleConTotales(DataTable dt, DataRow dr, string Encabezado, string CodNomina, string Numvinculacion, DataTable dt3, DataTable dt4, DataTable dt5)
        {
            string[] DatosCol;
            // Select() without a filter returns every row as an array, queried below with LINQ.
            DataRow[] dataDias = dt3.Select();
            DataRow[] dataporc1 = dt4.Select();
            DataRow[] dataporc2 = dt5.Select();
            Decimal TotInc, TotDed, TotAgr, TotRec, TotPaglis, ValorCol;
            string InC = "", DeC = "", ApC = "", RcC = "", PrC = "", NoC = "", FoC = "";
            ValorCol = 0; TotInc = 0; TotDed = 0; TotAgr = 0; TotRec = 0; TotPaglis = 0;
            // Column 0 is the NumVinculacion key, so concepts start at 1.
            for (int IndCol = 1; IndCol < dt.Columns.Count; IndCol++)
            {
                if (dr[IndCol] != DBNull.Value)
                    ValorCol = (Decimal)dr[IndCol];
                else
                    ValorCol = 0;

                // Pivot column names are "type:code"; the type letter picks the group and the code
                // is matched against the lookups.
                DatosCol = dt.Columns[IndCol].ColumnName.Split(':');
                switch (DatosCol[0])
                {
                    case "I":
                        TotInc += ValorCol;
                        if (ValorCol != 0)
                        {
                            InC += ValorCol.ToString() + "\t";
                            // Splits the full header line into cell names to test whether a days
                            // column exists for this concept.
                            var lastElement = Encabezado.Split(Convert.ToChar("\t"));
                            if (lastElement.Contains(DatosCol[1] + "DIAS"))
                                InC += (dataDias.AsEnumerable().Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault()) + "\t";
                            // An extra percentage cell is written only for the concept matching
                            // configuration key 6503, mirroring the extra header column; the value
                            // comes from dt4.
                            if (Motor.LeerConfiguracion(6503, "N") == DatosCol[1])
                                InC += (dataporc1.AsEnumerable().Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault()) + "\t";
                            // Same for configuration key 6504, with the value taken from dt5.
                            if (Motor.LeerConfiguracion(6504, "N") == DatosCol[1])
                                InC += (dataporc2.AsEnumerable().Where(x => x.Field<decimal>("NUMVINCULACION") == decimal.Parse(Numvinculacion) && x.Field<string>("CODCONCEPTO") == DatosCol[1].ToString()).Select(x => x.Field<decimal>("VALOR")).FirstOrDefault()) + "\t";
                        }
                        else
                        {
                            // A zero income still writes the same number of cells (amount, days
                            // and any percentage cells), all blank, so the line keeps the header's
                            // width.
                            InC += " " + "\t";
                            var lastElement = Encabezado.Split(Convert.ToChar("\t"));
                            if (lastElement.AsQueryable().Contains(DatosCol[1] + "DIAS"))
                                InC += " " + "\t";
                            if (Motor.LeerConfiguracion(6503, "N") == DatosCol[1])
                                InC += " " + "\t";
                            if (Motor.LeerConfiguracion(6504, "N") == DatosCol[1])
                                InC += " " + "\t";
                        }
                        break;
                    case "D":
                        TotDed += ValorCol;
                        if (ValorCol != 0)
                            DeC += ValorCol.ToString() + "\t";
                        else
                            DeC += " " + "\t";
                        break;
                    case "A":
                        TotAgr += ValorCol;
                        if (ValorCol != 0)
                            ApC += ValorCol.ToString() + "\t";
                        else
                            ApC += " " + "\t";
                        break;
                    case "R":
                        TotRec += ValorCol;
                        if (ValorCol != 0)
                            RcC += ValorCol.ToString() + "\t"; else RcC += " " + "\t";
                        break;
                    case "P":
                        TotPaglis += ValorCol;
                        if (ValorCol != 0)
                            PrC += ValorCol.ToString() + "\t";
                        else
                            PrC += " " + "\t";
                        break;
                    // N and F amounts are printed but never added to any total.
                    case "N":
                        if (ValorCol != 0)
                            NoC += ValorCol.ToString() + "\t";
                        else
                            NoC += " " + "\t";
                        break;
                    case "F":
                        if (ValorCol != 0)
                            FoC += ValorCol.ToString() + "\t";
                        else
                            FoC += " " + "\t";
                        break;
                }
            }//COLUMNAS DE LA TABLA PIVOTE

            dataDias = null;
            dataporc1 = null;
            dataporc2 = null;

            return NoC + FoC + InC + TotInc.ToString() + "\t" + DeC + TotDed.ToString() + "\t" + (TotInc - TotDed).ToString() + "\t" +
                                            ApC + TotAgr.ToString() + "\t" +
                                            RcC + TotRec.ToString() + "\t" +
                                            (TotAgr - TotRec).ToString() + "\t" +
                                            (TotInc + TotAgr - TotRec).ToString() + "\t" +
                                            PrC + TotPaglis.ToString();
        }

        /// <summary>
        /// Builds the concept part of the header from the pivot columns, grouped by type letter in
        /// the same order as ConstruirDetalleConTotales, with the fixed total and net captions
        /// between groups. When ValidarSiFondoValido is true it first adds a Nit and a fund-name
        /// caption for each requested fund type, read from the database in code order.
        /// </summary>
        private string ConstruirEncabezado(DataTable dt, bool ValidarSiFondoValido)
        {
            string InC = "", DeC = "", ApC = "", RcC = "", PrC = "", NoC = "";
            string EnC = "", FoC = "";
            for (int IndCol = 1; IndCol < dt.Columns.Count; IndCol++)
            {
                var DatosCol = dt.Columns[IndCol].ColumnName.Split(':');
                switch (DatosCol[0])
                {
                    case "I":
                        InC += DatosCol[1] + "\t";
                        // Every income concept gets a days column; the detail builder checks for
                        // this name in the header before writing the matching cell.
                        InC += DatosCol[1] + "DIAS" + "\t";
                        // A percentage column follows the concept whose code matches the
                        // configuration value under key 6503, and another for key 6504; the
                        // caption is "%" plus that code.
                        if (DatosCol[1] == Motor.LeerConfiguracion(6503, "PGPRT"))
                            InC += "%" + Motor.LeerConfiguracion(6503, "PGPRT").ToString() + "\t";
                        if (DatosCol[1] == Motor.LeerConfiguracion(6504, "PGANT"))
                            InC += "%" + Motor.LeerConfiguracion(6504, "PGANT").ToString() + "\t";
                        break;
                    case "D":
                        DeC += DatosCol[1] + "\t";
                        break;
                    case "A":
                        ApC += DatosCol[1] + "\t";
                        break;
                    case "R":
                        RcC += DatosCol[1] + "\t";
                        break;
                    case "P":
                        PrC += DatosCol[1] + "\t";
                        break;
                    case "N":
                        NoC += DatosCol[1] + "\t";
                        break;
                    case "F":
                        FoC += DatosCol[1] + "\t";
                        break;
                }
            }//COLUMNAS DE LA TABLA PIVOTE
            EnC = "";
            if (ValidarSiFondoValido)
            {
                // Parameter 2 is the comma-separated list of fund types. It is read only when the
                // request includes that parameter.
                var FondoTipo = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : "";
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    using (var dcSel = Motor.CrearCommand(cnBD))
                    {
                        // One parameter per requested fund type, built by ListaParamFondoTipo; the
                        // ordering by code is what ConstruirDetalleFondos reproduces by sorting
                        // its array.
                        dcSel.CommandText = " Select FondoTipo From fondotipo_tpp Where CodFondoTipo in (" + ListaParamFondoTipo(dcSel, FondoTipo.Split(',')) + ") Order by CodFondoTipo";
                        var drSel = Motor.EjecutarReader(dcSel);
                        while (drSel.Read())
                        {
                            // Two captions per fund type match the Nit and name cells written by
                            // ConstruirDetalleFondos.
                            EnC += "Nit " + drSel["FondoTipo"].ToString() + "\t";
                            EnC += "Fondo " + drSel["FondoTipo"].ToString() + "\t";
                        }
                    }
                    cnBD.Close(); cnBD.Dispose();
                }
            }
            // Fund captions come first, then the N, F and income groups; the employee's fund cells
            // are likewise appended before the concept cells in Ejecutar.
            return EnC + NoC + FoC + InC + "Total Ingresos\t" + DeC + "Total Deducciones\tNeto a Pagar\t" + ApC + "Total Aportes\t" + RcC +
            "Total Recuperaciones\tNeto Aportes\tCosto Empleado (I+A-R)\t" + PrC + "Total Provisiones\t";
        }

        /// <summary>
        /// Adds one command parameter per array element, named FondoTipo0, FondoTipo1 and so on,
        /// with the trimmed value, and returns the placeholders from Motor.CrearParam joined by
        /// commas for an IN list. Example: ["3", " 5"] creates two parameters holding "3" and "5".
        /// An empty input string still yields one parameter holding an empty value.
        /// </summary>
        private string ListaParamFondoTipo(IDbCommand dc, string[] sFondoTipo)
        {
            var sbLista = new System.Text.StringBuilder();
            for (int i = 0; i < sFondoTipo.Length; i++)
            {
                if (i > 0) sbLista.Append(",");
                sbLista.Append(Motor.CrearParam(dc, "FondoTipo" + i));
                Motor.ValorParam(dc, "FondoTipo" + i, sFondoTipo[i].Trim());
            }
            return sbLista.ToString();
        }

        /// <summary>
        /// Returns the index of the first entry equal to TipoFondo after trimming, or -1 when none
        /// matches.
        /// </summary>
        private int BuscarIndiceTipoFondo(string[] sCodFondoTipo, string TipoFondo)
        {
            for (int Ind = 0; Ind < sCodFondoTipo.Length; Ind++)
                if (sCodFondoTipo[Ind].Trim() == TipoFondo)
                    return Ind;
            return -1;
        }

        /// <summary>
        /// Writes Nit and fund name for each requested fund type in CodFondoTipo order, as the
        /// header does, two empty cells
        /// when the employee has none of that type. The command's parameters were created once in
        /// PrepararSentenciaFondoTipo; only CodEmpleado and Fecha change per call.
        /// </summary>
        private string ConstruirDetalleFondos(IDbCommand dcSelFondo, decimal CodEmpleado, DateTime Fecha)
        {
            string FoC = "";
            /*Cargar detalle de Fondos*/
            try
            {
                // Ejecutar calls this only when every fund type passes Validar.EsNumero, which the
                // numeric sort below depends on.
                var FondoTipo = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : "";
                var sFondoTipo = FondoTipo.Split(',');
                // Sorting numerically puts the slots in the same order as the header's ORDER BY
                // CodFondoTipo.
                Array.Sort(sFondoTipo, (a, b) => decimal.Parse(a).CompareTo(decimal.Parse(b)));
                var sFondos = new string[sFondoTipo.Length];
                // cnBD2 is opened and closed around each call, so the shared command can be reused
                // for every employee.
                cnBD2.Open();
                Motor.ValorParam(dcSelFondo, "CodEmpleado", CodEmpleado);
                Motor.ValorParam(dcSelFondo, "Fecha", Fecha);
                var drSelFondo = Motor.EjecutarReader(dcSelFondo);
                while (drSelFondo.Read())
                {
                    var Ind = BuscarIndiceTipoFondo(sFondoTipo, drSelFondo["CodFondoTipo"].ToString());
                    // Fills the slot of the row's fund type; a second row of the same type
                    // overwrites the first.
                    sFondos[Ind] = drSelFondo["Nit"].ToString() + "\t" + drSelFondo["Tercero"].ToString();
                }
                drSelFondo.Close();
                for (int Ind = 0; Ind < sFondos.Length; Ind++)
                    if (sFondos[Ind] != null)
                        FoC = FoC + sFondos[Ind] + "\t";
                    else
                        FoC += "\t\t";
            }
            finally
            {
                if (cnBD2.State == ConnectionState.Open)
                    cnBD2.Close();
            }
            return FoC;
        }

        /// <summary>
        /// Prepares the employee query for one payroll: one row per distinct combination of link,
        /// position and schema data, with a retirement date only when a confirmed retirement falls
        /// within the payroll period. Cost centres are filtered by prefix through LIKE with '%'
        /// appended, and only the given schema group is kept.
        /// </summary>
        private void PrepararSentenciaPrincipal(IDbCommand dcSel, string codNomina, string CodCentroCosto, string Esquema)
        {
            dcSel.CommandText = "Select distinct \r\n                                    LB.CodNomina, \r\n                                    LB.FechaFin,\r\n                                    E.NumDocumento, \r\n                                    E.CodEmpleado, \r\n                                    V.NumVinculacion,\r\n                                    VT.VinculacionTipo,\r\n                                    E.Empleado,\r\n                                    C.CodCiudad,\r\n                                    C.CIUDADEXT,                                     \r\n                                    VD.CodCentroCosto, \r\n                                    CC.CentroCosto, \r\n                                    VD.CodCargoEmpresa, \r\n                                    CE.CargoEmpresa, \r\n                                    ES.Esquema, \r\n                                    LB.FechaFin,\r\n                                    VD.grado,\r\n                                    VD.gradoEncargo,\r\n                                    (SELECT CARGOEMPRESA FROM CargoEmpresa_tpp WHERE CODCARGOEMPRESA = VD.CODENCARGO ) AS CargoEncargo,\r\n                                    VD.Basico,\r\n                                    (SELECT V.RetiroFecha FROM Vinculacion_TPP WHERE NumVinculacion=VD.NumVinculacion AND RetiroConfirmado='S' AND RetiroFechaLiq BETWEEN LB.FECHAINI AND LB.FECHAFIN) as FechaRetiro\r\n                                    from\r\n                                    LiquidacionBase_TCL LB \r\n                                    Inner Join VinculacionDet_TPP VD on LB.NumVinculacion = VD.NumVinculacion And LB.VinculacionDet = VD.VinculacionDet\r\n                                    Inner Join Vinculacion_TPP V on VD.NumVinculacion = V.NumVinculacion\r\n                                    Inner Join Empleado_VIPP E on V.CodEmpleado = E.CodEmpleado\r\n                                    Inner Join CentroCosto_TPP CC on VD.CodCentroCosto = CC.CodCentroCosto\r\n                                    Inner Join CargoEmpresa_tpp CE on VD.CodCargoEmpresa = CE.CodCargoEmpresa\r\n                                    Inner Join Esquema_TCL ES on VD.CodEsquema = ES.CodEsquema\r\n                                    Inner Join Dependencia_TEO D On VD.CodDependencia = D.CodDependencia                                    \r\n                                    Inner join EsquemaGrupoDET_TCL ED on ES.CodEsquema = ED.CodEsquema\r\n                                    Inner Join EsquemaGrupo_TCL EG on EG.CodEsquemaGrupo = ED.CodEsquemaGrupo\r\n                                    Inner Join Procesoliquidacion_Tcl Proliq on Proliq.codnomina=LB.codnomina\r\n                                    Inner join VinculacionTipo_TPP VT on VD.CodVinculacionTipo=VT.CodVinculacionTipo\r\n                                    Inner join CIUDAD_VPP C on VD.CODCIUDADUBICACIONLABORAL=C.CODCIUDAD\r\n                                    --- modifico\r\n                                    Inner Join Liquidacion_Tcl Liq_Tcl1 on Liq_Tcl1.codnomina=LB.codnomina \r\n                                    and\r\n                                    LB.NumVinculacion = Liq_Tcl1.NumVinculacion \r\n                                    And \r\n                                    LB.VinculacionDet = Liq_Tcl1.VinculacionDet\r\n                                    And\r\n                                    Liq_Tcl1.CodCentroCosto=VD.CodCentroCosto\r\n                                  Where \r\n                                    LB.CodNomina = " + Motor.CrearParam(dcSel, "CodNomina") + "\r\n                                    and EG.CODESQUEMAGRUPO= " + Motor.CrearParam(dcSel, "Esquemas") + " AND CC.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcSel, "CentroCosto") + Motor.Sql.Concat() + "'%' ";
            // Values are bound after the placeholders exist, since ValorParam sets parameters
            // created inside the command text above.
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            Motor.ValorParam(dcSel, "CentroCosto", CodCentroCosto);
            Motor.ValorParam(dcSel, "Esquemas", Esquema);
        }

        /// <summary>
        /// Prepares the per-employee fund query once; ConstruirDetalleFondos sets CodEmpleado and
        /// Fecha before each run. A fund counts when it became effective on or before the date and
        /// was not disaffiliated before it.
        /// </summary>
        private void PrepararSentenciaFondoTipo(IDbCommand dcSelFondo)
        {
            var FondoTipo = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : "";
            // The Fecha parameter is created once and referenced a second time by name through
            // Motor.NombreParam, so one value serves both date conditions.
            dcSelFondo.CommandText = @"Select T.Nit,T.Tercero, FE.CodFondoTipo
										From FondoXEmpleado_tpp FE
						                    Inner Join Terceros_TCL T On FE.CodFondo = T.CodTercero						
										Where CodEmpleado = " + Motor.CrearParam(dcSelFondo, "CodEmpleado") + " And FechaEfectiva <= " + Motor.CrearParam(dcSelFondo, "Fecha", DbType.Date, 0) + " And (FechaDesafiliacion >= " + Motor.NombreParam("Fecha") + " Or FechaDesafiliacion Is Null) And CodFondoTipo In (" + ListaParamFondoTipo(dcSelFondo, FondoTipo.Split(',')) + ") order by CodFondoTipo";
        }

        /// <summary>
        /// Prepares the query that feeds Pivote: per NumVinculacion, the summed value of each
        /// concept labelled "type:code". Types I, D, A, R and P are always included; N and F only
        /// when the concept belongs to the collection given as request parameter 1, with an empty
        /// code when that parameter is DBNull.
        /// </summary>
        private void PrepararSentenciaPivote(IDbCommand dcSelPivote, string codNomina, string CodCentroCosto)
        {
            var CodCol = oPeticionReporte.ResultadoParametro(1) != DBNull.Value ? oPeticionReporte.ResultadoParametro(1).ToString() : "";

            // ORDER BY 1 sorts by NumVinculacion, which Pivote needs so each key's rows arrive
            // together.
            dcSelPivote.CommandText = @"Select 
                                                NumVinculacion , 
                                                TipoConcepto" + Motor.Sql.Concat() + Motor.Sql.Cadena(":") + Motor.Sql.Concat() + @" CodConcepto ColPiv, 
                                                Sum(Valor) 
                                         From Liquidacion_TCL L 
                                         Where 
                                              CodNomina = " + Motor.CrearParam(dcSelPivote, "CodNomina") + @"  AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcSelPivote, "CentroCosto") + Motor.Sql.Concat() + @"'%' 
                                               And (TipoConcepto In ('I','D','A','R','P') Or (TipoConcepto In ('N','F') 
                                               And Exists (Select * 
                                                            From ColeccionConcepto_tcl CC 
                                                            Where CC.CodConcepto = L.CodConcepto And CC.CodColeccion = " + Motor.CrearParam(dcSelPivote, "CodColeccion") + @")) 
                                                 ) Group By NumVinculacion,TipoConcepto,CodConcepto Order By 1";
            Motor.ValorParam(dcSelPivote, "CodNomina", codNomina);
            Motor.ValorParam(dcSelPivote, "CodColeccion", CodCol);
            Motor.ValorParam(dcSelPivote, "CentroCosto", CodCentroCosto);

        }

        /// <summary>
        /// Loads, per NumVinculacion and concept, the summed value of the concepts mapped to it
        /// under alias 'COMPAGCONDIAS', using its own connection. The columns match the names and
        /// types read in ConstruirDetalleConTotales.
        /// </summary>
        private DataTable PrepararSentenciaDias(string Codnomina)
        {
            var ds = new DataSet();

            using (var cnDatos = Motor.CrearConnection())
            {
                using (var dcSel = Motor.CrearCommand(cnDatos))
                {
                    dcSel.CommandText = @" SELECT L.NUMVINCULACION NUMVINCULACION, SUM(L2.VALOR) VALOR , L.CODCONCEPTO CODCONCEPTO 
                                              FROM LIQUIDACION_TCL L 
                                              INNER JOIN ALIASNUMERODET_TH AL ON AL.CODALIASNUMERO = 'COMPAGCONDIAS' AND AL.CODENTRADA = L.CODCONCEPTO 
                                              INNER JOIN LIQUIDACION_TCL L2 ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.CODNOMINA = L.CODNOMINA AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODCONCEPTO = AL.CODSALIDA 
                                              WHERE 
                                              L.CODNOMINA =" + Motor.CrearParam(dcSel, "CodNomina") + @" GROUP BY L.NUMVINCULACION, L.CODCONCEPTO";
                    Motor.ValorParam(dcSel, "CodNomina", Codnomina);
                    cnDatos.Open();
                    var da = Motor.CrearDataAdapter(dcSel);
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");
                    dcSel.Dispose(); cnDatos.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        /// <summary>
        /// Loads, per NumVinculacion and concept mapped under 'CONPORCSABANA', the range value
        /// whose bounds contain the mapped concept's liquidated value, lower bound inclusive and
        /// upper exclusive.
        /// </summary>
        private DataTable PrepararSentenciaPorc1(string Codnomina)
        {
            var ds = new DataSet();

            using (var cnDatos = Motor.CrearConnection())
            {
                using (var dcSel = Motor.CrearCommand(cnDatos))
                {
                    dcSel.CommandText = @" SELECT L.NUMVINCULACION NUMVINCULACION, L.CODCONCEPTO CODCONCEPTO, R.VALOR VALOR 
                                              FROM LIQUIDACION_TCL L 
                                              INNER JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CONPORCSABANA' and L.CODCONCEPTO = AD.CODENTRADA 
                                              INNER JOIN RANGO_TCL R ON AD.CODSALIDA = R.CLAVE 
                                              INNER JOIN LIQUIDACION_TCL L2 ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODNOMINA = L.CODNOMINA AND L2.CODCONCEPTO = AD.CODSALIDA 
                                              WHERE 
                                              L.CODNOMINA =" + Motor.CrearParam(dcSel, "CodNomina") + @" AND L2.VALOR >= R.LIMINFERIOR AND L2.VALOR < R.LIMSUPERIOR ";
                    Motor.ValorParam(dcSel, "CodNomina", Codnomina);
                    cnDatos.Open();
                    var da = Motor.CrearDataAdapter(dcSel);
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");
                    dcSel.Dispose(); cnDatos.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        /// <summary>
        /// Loads, per NumVinculacion and concept mapped under 'CONPORCSABANA2', the
        /// periodic-novelty value in force on the last day of the mapped concept's date; an
        /// open-ended novelty uses the last day of the payroll date as its end.
        /// </summary>
        private DataTable PrepararSentenciaPorc2(string Codnomina)
        {
            var ds = new DataSet();

            using (var cnDatos = Motor.CrearConnection())
            {
                using (var dcSel = Motor.CrearCommand(cnDatos))
                {
                    dcSel.CommandText = @" SELECT NOP.NUMVINCULACION NUMVINCULACION, L.CODCONCEPTO CODCONCEPTO, NOP.VALOR VALOR 
                                              FROM LIQUIDACION_TCL l 
                                              INNER JOIN ALIASNUMERODET_TH AD ON AD.CODALIASNUMERO = 'CONPORCSABANA2' AND AD.codentrada = l.CODCONCEPTO 
                                              INNER JOIN Novperiodica_tcl nop ON L.NUMVINCULACION = NOP.NUMVINCULACION and nop.CODCONCEPTO = ad.codsalida 
                                              INNER JOIN LIQUIDACION_TCL L2 ON L2.NUMVINCULACION = L.NUMVINCULACION AND L2.VINCULACIONDET = L.VINCULACIONDET AND L2.CODNOMINA = L.CODNOMINA AND L2.CODCONCEPTO = nop.CODCONCEPTO 
                                              WHERE 
                                              L.CODNOMINA =" + Motor.CrearParam(dcSel, "CodNomina") + @" AND " + Motor.Sql.Last_day("L2.FECHA") + @" BETWEEN nop.fechaini AND " + Motor.Sql.SiNulo("nop.fechafin ", Motor.Sql.Last_day("L2.FECHANOMINA")) + @" 
                                              GROUP BY NOP.NUMVINCULACION, NOP.VALOR, L.CODCONCEPTO";
                    Motor.ValorParam(dcSel, "CodNomina", Codnomina);
                    cnDatos.Open();
                    var da = Motor.CrearDataAdapter(dcSel);
                    Motor.CargarDatos(ds, da, "SentenciaPrincipal");
                    dcSel.Dispose(); cnDatos.Close();
                }
            }
            return ds.Tables["SentenciaPrincipal"];
        }

        /// <summary>
        /// Runs the whole report: builds the pivot, loads the lookups, writes the header, then
        /// reads the employee query and writes one line per row, updating the request state after
        /// each. Any exception sets the request to Error with the message from
        /// UtilHGPrc.EventoCatch and is not rethrown.
        /// </summary>
        public void Ejecutar()
        {
            #region metodos
            var hr = new HerramientasReportes(Motor);
            #endregion metodos

            using (cnBD = Motor.CrearConnection())
            {
                // cnBD2 serves only the fund command, which is executed while the employee reader
                // is still open on cnBD.
                using (cnBD2 = Motor.CrearConnection())
                {
                    try
                    {
                        var sCodNomina = oPeticionReporte.ResultadoParametro(0).ToString();
                        var sCentroCosto = oPeticionReporte.ResultadoParametro(3).ToString();
                        var vCodEsquema = oPeticionReporte.ResultadoParametro(4).ToString();
                        DataTable dtPivote;
                        using (var dcSelPivote = Motor.CrearCommand(cnBD))
                        {
                            // The connection is closed after pivoting, as Pivote has read the
                            // whole reader into memory.
                            cnBD.Open();
                            PrepararSentenciaPivote(dcSelPivote, sCodNomina, sCentroCosto);
                            var drPivote = Motor.EjecutarReader(dcSelPivote);
                            dtPivote = Pivote(drPivote);//Construye la tabla pivote
                            cnBD.Close();
                        }

                        //Declara su llave primaria
                        var dcCols = new DataColumn[1];
                        // Making NumVinculacion the primary key lets each employee row find its
                        // concept amounts with Rows.Find.
                        dcCols[0] = dtPivote.Columns[0];
                        dtPivote.PrimaryKey = dcCols;
                        using (var dcSel = Motor.CrearCommand(cnBD))
                        {
                            PrepararSentenciaPrincipal(dcSel, sCodNomina, sCentroCosto, vCodEsquema);
                            // The three lookups use their own connections, so they load before
                            // cnBD is reopened.
                            this.dt2 = this.PrepararSentenciaDias(sCodNomina);
                            this.dt3 = this.PrepararSentenciaPorc1(sCodNomina);
                            this.dt4 = this.PrepararSentenciaPorc2(sCodNomina);
                            using (var dcSelFondo = Motor.CrearCommand(cnBD2))
                            {
                                cnBD.Open();
                                PrepararSentenciaFondoTipo(dcSelFondo);
                                hr.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
                                var sb = new System.Text.StringBuilder();
                                // Fund columns are included only when every requested fund type
                                // passes Validar.EsNumero; the same flag controls both the header
                                // and each detail line.
                                bool bEmpleadosEspeciales = true;
                                var FondoTipo = oPeticionReporte.Params.Count > 2 ? oPeticionReporte.ResultadoParametro(2).ToString() : "";
                                var sFondoTipo = FondoTipo.Split(',');
                                for (int i = 0; i < sFondoTipo.Length; i++)
                                {
                                    if (!Validar.EsNumero(sFondoTipo[i].ToString()))
                                    {
                                        bEmpleadosEspeciales = false;
                                        break;
                                    }
                                }

                                string Sentence = string.Empty;
                                string Sentence2 = string.Empty;
                                Sentence2 = "\tGrado\tCargoEncargo\tGradoEncargo";

                                // When configuration key 6377 is "S", CodNomina and Fecha lead the
                                // line; the detail loop checks the same value so header and rows
                                // keep equal widths.
                                if (Motor.LeerConfiguracion(6377, "N") == "S")
                                {
                                    Sentence += "CodNomina\t" +
                                                "Fecha\tNumDocumento\t" +
                                                "CodEmpleado\tNumVinculacion\t" +
                                                "VinculacionTipo\tEmpleado\tCodCiudad\tCIUDADEXT\tCodCentroCosto\tCentroCosto\t" +
                                                "CodCargoEmpresa\tCargoEmpresa\tBasico\tFechaRetiro" + Sentence2 + "\tEsquema\t" + ConstruirEncabezado(dtPivote, bEmpleadosEspeciales);
                                }
                                else
                                {
                                    Sentence += "NumDocumento\t" +
                                                "CodEmpleado\tNumVinculacion\t" +
                                                "VinculacionTipo\tEmpleado\tCodCiudad\tCIUDADEXT\tCodCentroCosto\tCentroCosto\t" +
                                                "CodCargoEmpresa\tCargoEmpresa\tBasico\tFechaRetiro" + Sentence2 + "\tEsquema\t" + ConstruirEncabezado(dtPivote, bEmpleadosEspeciales);
                                }
                                // The full header is also passed to ConstruirDetalleConTotales,
                                // which searches it for days columns.
                                sb.Append(Sentence);

                                if (bCterEspeciales) sb = hr.ReemplazarCaracteresEspeciales(sb);
                                hr.EscribirLinea(sb, true, false, 0);
                                int ContadorRegistros = 0;
                                var drSel = Motor.EjecutarReader(dcSel);

                                while (drSel.Read())
                                {
                                    ContadorRegistros++;
                                    var Delim = "\t";
                                    sb.Clear();
                                    string Sentence3 = string.Empty;
                                    // Grado, CargoEncargo and GradoEncargo are written as three
                                    // cells, matching the fixed header captions.
                                    Sentence3 = (string)drSel["Grado"].ToString() == null ? "\t" : drSel["Grado"].ToString() + "\t" + drSel["CargoEncargo"].ToString() + "\t" + drSel["GradoEncargo"].ToString() + "\t";
                                    if (Motor.LeerConfiguracion(6377, "N") == "S")
                                    {
                                        sb.Append(drSel["CodNomina"].ToString() + Delim +
                                        DateTime.Parse(drSel["FechaFin"].ToString()).ToString("yyyy-MM-dd") + Delim +
                                        drSel["NumDocumento"].ToString() + Delim +
                                        drSel["CodEmpleado"].ToString() + Delim +
                                        drSel["NumVinculacion"].ToString() + Delim + drSel["VinculacionTipo"].ToString() + Delim +
                                        drSel["Empleado"].ToString() + Delim +
                                        drSel["CodCiudad"].ToString() + Delim +
                                        drSel["CIUDADEXT"].ToString() + Delim +
                                        drSel["CodCentroCosto"].ToString() + Delim +
                                        drSel["CentroCosto"].ToString() + Delim +
                                        drSel["CodCargoEmpresa"].ToString() + Delim +
                                        drSel["CargoEmpresa"].ToString() + Delim + drSel["Basico"].ToString() + Delim
                                        + (drSel["FechaRetiro"] != DBNull.Value ? DateTime.Parse(drSel["FechaRetiro"].ToString()).ToString("yyyy-MM-dd") : "") + "\t" +
                                        Sentence3 +
                                        drSel["Esquema"].ToString() + "\t");
                                    }
                                    else
                                    {

                                        sb.Append(
                                        drSel["NumDocumento"].ToString() + Delim +
                                        drSel["CodEmpleado"].ToString() + Delim +
                                        drSel["NumVinculacion"].ToString() + Delim + drSel["VinculacionTipo"].ToString() + Delim +
                                        drSel["Empleado"].ToString() + Delim +
                                        drSel["CodCiudad"].ToString() + Delim +
                                        drSel["CIUDADEXT"].ToString() + Delim +
                                        drSel["CodCentroCosto"].ToString() + Delim +
                                        drSel["CentroCosto"].ToString() + Delim +
                                        drSel["CodCargoEmpresa"].ToString() + Delim +
                                        drSel["CargoEmpresa"].ToString() + Delim + drSel["Basico"].ToString() + Delim
                                        + (drSel["FechaRetiro"] != DBNull.Value ? DateTime.Parse(drSel["FechaRetiro"].ToString()).ToString("yyyy-MM-dd") : "") + "\t" +
                                        Sentence3 +
                                        drSel["Esquema"].ToString() + "\t");
                                    }
                                    if (bEmpleadosEspeciales)
                                    {
                                        // The casts assume CodEmpleado comes back as decimal and
                                        // FechaFin as a date from the provider.
                                        sb.Append(ConstruirDetalleFondos(dcSelFondo, (decimal)drSel["CodEmpleado"], (DateTime)drSel["FechaFin"]));
                                    }

                                    // Employees with no pivot row get only the fixed and fund
                                    // cells.
                                    var dr = dtPivote.Rows.Find(drSel["NumVinculacion"]);
                                    if (dr != null) sb.Append(ConstruirDetalleConTotales(dtPivote, dr, Sentence, sCodNomina, drSel["NumVinculacion"].ToString(), this.dt2, this.dt3, this.dt4));
                                    hr.GenerarNodoGuia(drSel);
                                    if (bCterEspeciales) sb = hr.ReemplazarCaracteresEspeciales(sb);
                                    hr.EscribirLinea(sb, true, false, 0);
                                    // The state message carries the count of lines written so far.
                                    bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Gestionando Usuarios" + ContadorRegistros.ToString());
                                }
                                bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                                hr.TerminarGeneracionArchivo();
                                bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                                // The file is stored as "txt" under the request code before the
                                // request is marked finished.
                                hr.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                                bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                            }
                        }
                    }
                    catch (ApplicationException x)
                    {
                        bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, x, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    catch (Exception x)
                    {
                        bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Error, UtilHGPrc.EventoCatch(Motor, x, sModulo, sEspacioNombres + "." + sNombreClase));
                    }
                    finally
                    {
                        // Runs after success or error so neither connection stays open.
                        if (cnBD.State == ConnectionState.Open) cnBD.Close(); if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores the options, creates the status helper, marks
        /// the request as starting and deserializes ParamXML into the request read by every query
        /// builder.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

    }

}
