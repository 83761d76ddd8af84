/*
 * Builds a semicolon-separated CSV file from one payroll projection process. It reads the request
 * parameters that Inicializar stored, runs a single query that tags each projected concept as
 * Ingreso, Deduccion, Aportes or Provisión / Beneficio, and writes one line per row through
 * HerramientasReportes. Inicializar must run before Ejecutar, because Ejecutar relies on the XML,
 * request code and flags that Inicializar keeps in fields. The projection type read from the first
 * row picks one of three column layouts, and that layout is used for the header and for every
 * detail line. Progress and the final outcome are recorded as PeticionBD state changes, and the
 * catch block turns any exception into an Error state instead of letting it escape.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using EvbeLio.CL.Modelo;
using System.Xml;
using System.Globalization;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements the plain-file report contract: a caller calls Inicializar with the request data,
    /// then calls either Ejecutar overload to produce and store the file.
    /// </summary>
    public class ProyeccionNominaArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File writer shared by every step of Ejecutar: it opens the output, writes the lines,
        /// closes the file and stores it against the request.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can close it; the using block in
        /// Ejecutar assigns and disposes it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Records request state. Inicializar replaces the instance made in the constructor, and
        /// every later state change in Ejecutar goes through that replacement.
        /// </summary>
        PeticionBD bdPeticion = null;
        /// <summary>
        /// Parameter XML from Inicializar. ResultadoParametro parses it again on each call, so
        /// while it is still empty any parameter lookup throws.
        /// </summary>
        string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// Header flag. It starts true and the first row read sets it to false, so only one header
        /// is written. Nothing in Ejecutar sets it back to true.
        /// </summary>
        bool Encabezado = true;
        /// <summary>
        /// Only controls special-character replacement for the header. Detail lines are always
        /// passed through ReemplazarCaracteresEspeciales.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the
        /// same setting covers opening and storing the file.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Projection type taken from column 18 of the first row only. Every later row is formatted
        /// with the layout chosen for that first row.
        /// </summary>
        string CodProyeccionTipo = string.Empty;

        public ProyeccionNominaArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);            
        }

        /// <summary>
        /// Overload that takes an object argument and ignores it, so the same work can be started
        /// from a delegate with that signature.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Opens a connection, prepares the output file, streams the query rows into CSV lines,
        /// then closes the file, stores it as "CSV" and marks the request Terminado. Each stage
        /// first reports a state text so the request shows where a failure happened.
        /// </summary>
        public void Ejecutar()
        {
            string sCodAplicacion = "ProyeccionNominaArchivo";
            string sCodFuncionalidad = "ProyeccionNominaArchivo";
            // Running line counter. It is handed to EscribirLinea for each detail row and replaced
            // by the value EscribirLinea returns.
            long lcontLinea = 0;
            StringBuilder sbContenidoArchivo;
            const string cSeparador = ";";
            // Counts rows read so far, despite its name. It only controls how often progress is
            // reported.
            decimal dFecha = 0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The file must be initialized before any EscribirLinea call, because the
                    // header and every row are written through this same helper.
                    prcHerramientas.inicializarGeneracionArchivo(sCodAplicacion, sCodFuncionalidad, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                    sbContenidoArchivo = new StringBuilder();

                    using (IDbCommand cmdTransaccionFija = Motor.CrearCommand())
                    {
                        // Four UNION ALL branches read the same liquidation rows, but each one
                        // keeps only concepts in one collection (PROCONCEPING, PROCONCEPDED,
                        // PROCONCEPAP or PROCONCEPPRO). Each branch fixes TIPOCONCEPTO and a
                        // SECUENCIA of 1 to 4, so within each company position and grade the rows
                        // come out ordered income, deduction, contributions, provisions. The outer
                        // SELECT list sets the column positions the reader uses (0
                        // CODPROYECCIONPROCESO up to 18 CODPROYECCIONTIPO, 19 PORCENTAJE), so
                        // reordering it shifts every GetValue index below. rn is not selected in
                        // the outer query, so DISTINCT only collapses rows that match in every
                        // listed column.
                        cmdTransaccionFija.CommandText = @" SELECT DISTINCT
                            grupo.CODPROYECCIONPROCESO,
                            grupo.PROYECCIONPROCESO, 
                            grupo.PERIODOSPROYECTADOS,
                            grupo.PROCESOTIPO,
                            grupo.CODCARGOEMPRESA,
                            grupo.CARGOEMPRESA,
                            grupo.CODCARGO,
                            grupo.CARGO,
                            grupo.GRADO,
                            grupo.TIPOCONCEPTO,
                            grupo.CODCONCEPTO,
                            grupo.CONCEPTO,
                            grupo.VALOR,
                            grupo.PLANTAACTUAL, 
                            grupo.VALORPLANTAACTUAL,
                            grupo.PLANTAAMPLIADA,
                            grupo.VALORPROYECTADO,
                            grupo.VALORXPERIODOSPROYECTADOS,
                            grupo.CODPROYECCIONTIPO,
                            grupo.PORCENTAJE,
                            grupo.SECUENCIA
                            FROM(
                                SELECT
                                    LP.CODPROYECCIONPROCESO,
                                    PP.PROYECCIONPROCESO,
                                    LP.PERIODOSPROYECTADOS,
                                    LP.PROCESOTIPO,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA,
                                    LP.CODCARGO,
                                    C.CARGO,
                                    LP.GRADO,
                                    C2.CONCEPTO,
                                    LP.CODCONCEPTO,
                                    'Ingreso' TIPOCONCEPTO,
                                    LP.VALOR,
                                    LP.VALORPROYECTADO,
                                    LP.PLANTAACTUAL, 
                                    LP.VALORPLANTAACTUAL,
                                    LP.PLANTAAMPLIADA,
                                    LP.VALORXPERIODOSPROYECTADOS,
                                    LP.CODPROYECCIONTIPO,
                                    LP.PORCENTAJE,
                                    ROW_NUMBER() OVER(PARTITION BY LP.GRADO ORDER BY LP.GRADO) AS rn,
                                    1 SECUENCIA
                                    FROM PROYECCIONLIQUIDACION_TCL LP
                                    INNER JOIN PROYECCIONPROCESO_TCL PP ON PP.CODPROYECCIONPROCESO = LP.CODPROYECCIONPROCESO
                                    INNER JOIN CARGO_TPP C ON LP.CODCARGO = C.CODCARGO
                                    INNER JOIN CARGOEMPRESA_TPP CE ON C.CODCARGO = CE.CODCARGO
                                    INNER JOIN CONCEPTO_TCL C2 ON C2.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'PROCONCEPING' AND CC.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN GRADO_TPP G ON LP.GRADO = G.CODGRADO
                                    WHERE C.ACTIVO = 'S'
                                    AND LP.CODPROYECCIONPROCESO = " + Motor.CrearParam(cmdTransaccionFija, "CodProyeccionProceso") + @"
                                    UNION ALL
                                    SELECT
                                    LP.CODPROYECCIONPROCESO,
                                    PP.PROYECCIONPROCESO,
                                    LP.PERIODOSPROYECTADOS,
                                    LP.PROCESOTIPO,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA,
                                    LP.CODCARGO,
                                    C.CARGO,
                                    LP.GRADO,
                                    C2.CONCEPTO,
                                    LP.CODCONCEPTO,
                                    'Deduccion' TIPOCONCEPTO,
                                    LP.VALOR,
                                    LP.VALORPROYECTADO,
                                    LP.PLANTAACTUAL, 
                                    LP.VALORPLANTAACTUAL,
                                    LP.PLANTAAMPLIADA,
                                    LP.VALORXPERIODOSPROYECTADOS,
                                    LP.CODPROYECCIONTIPO,
                                    LP.PORCENTAJE,
                                    ROW_NUMBER() OVER(PARTITION BY LP.GRADO ORDER BY LP.GRADO) AS rn,
                                    2 SECUENCIA
                                    FROM PROYECCIONLIQUIDACION_TCL LP
                                    INNER JOIN PROYECCIONPROCESO_TCL PP ON PP.CODPROYECCIONPROCESO = LP.CODPROYECCIONPROCESO
                                    INNER JOIN CARGO_TPP C ON LP.CODCARGO = C.CODCARGO
                                    INNER JOIN CARGOEMPRESA_TPP CE ON C.CODCARGO = CE.CODCARGO
                                    INNER JOIN CONCEPTO_TCL C2 ON C2.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'PROCONCEPDED' AND CC.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN GRADO_TPP G ON LP.GRADO = G.CODGRADO
                                    WHERE C.ACTIVO = 'S'
                                    AND LP.CODPROYECCIONPROCESO = " + Motor.NombreParam("CodProyeccionProceso") + @"
                                    UNION ALL
                                    SELECT
                                    LP.CODPROYECCIONPROCESO,
                                    PP.PROYECCIONPROCESO,
                                    LP.PERIODOSPROYECTADOS,
                                    LP.PROCESOTIPO,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA,
                                    LP.CODCARGO,
                                    C.CARGO,
                                    LP.GRADO,
                                    C2.CONCEPTO,
                                    LP.CODCONCEPTO,
                                    'Aportes' TIPOCONCEPTO,                                    
                                    LP.VALOR,
                                    LP.VALORPROYECTADO,
                                    LP.PLANTAACTUAL, 
                                    LP.VALORPLANTAACTUAL,
                                    LP.PLANTAAMPLIADA,
                                    LP.VALORXPERIODOSPROYECTADOS,
                                    LP.CODPROYECCIONTIPO,
                                    LP.PORCENTAJE,
                                    ROW_NUMBER() OVER(PARTITION BY LP.GRADO ORDER BY LP.GRADO) AS rn,
                                    3 SECUENCIA
                                    FROM PROYECCIONLIQUIDACION_TCL LP
                                    INNER JOIN PROYECCIONPROCESO_TCL PP ON PP.CODPROYECCIONPROCESO = LP.CODPROYECCIONPROCESO
                                    INNER JOIN CARGO_TPP C ON LP.CODCARGO = C.CODCARGO
                                    INNER JOIN CARGOEMPRESA_TPP CE ON C.CODCARGO = CE.CODCARGO
                                    INNER JOIN CONCEPTO_TCL C2 ON C2.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'PROCONCEPAP' AND CC.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN GRADO_TPP G ON LP.GRADO = G.CODGRADO
                                    WHERE C.ACTIVO = 'S'
                                    AND LP.CODPROYECCIONPROCESO = " + Motor.NombreParam("CodProyeccionProceso") + @"
                                    UNION ALL
                                    SELECT
                                    LP.CODPROYECCIONPROCESO,
                                    PP.PROYECCIONPROCESO,
                                    LP.PERIODOSPROYECTADOS,
                                    LP.PROCESOTIPO,
                                    CE.CODCARGOEMPRESA,
                                    CE.CARGOEMPRESA,
                                    LP.CODCARGO,
                                    C.CARGO,
                                    LP.GRADO,
                                    C2.CONCEPTO,
                                    LP.CODCONCEPTO,
                                    'Provisión / Beneficio' TIPOCONCEPTO,
                                    LP.VALOR,
                                    LP.VALORPROYECTADO,
                                    LP.PLANTAACTUAL, 
                                    LP.VALORPLANTAACTUAL,
                                    LP.PLANTAAMPLIADA,
                                    LP.VALORXPERIODOSPROYECTADOS,
                                    LP.CODPROYECCIONTIPO,
                                    LP.PORCENTAJE,
                                    ROW_NUMBER() OVER(PARTITION BY LP.GRADO ORDER BY LP.GRADO) AS rn,
                                    4 SECUENCIA
                                    FROM PROYECCIONLIQUIDACION_TCL LP
                                    INNER JOIN PROYECCIONPROCESO_TCL PP ON PP.CODPROYECCIONPROCESO = LP.CODPROYECCIONPROCESO
                                    INNER JOIN CARGO_TPP C ON LP.CODCARGO = C.CODCARGO
                                    INNER JOIN CARGOEMPRESA_TPP CE ON C.CODCARGO = CE.CODCARGO
                                    INNER JOIN CONCEPTO_TCL C2 ON C2.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'PROCONCEPPRO' AND CC.CODCONCEPTO = LP.CODCONCEPTO
                                    INNER JOIN GRADO_TPP G ON LP.GRADO = G.CODGRADO
                                    WHERE C.ACTIVO = 'S'
                                    AND LP.CODPROYECCIONPROCESO = " + Motor.NombreParam("CodProyeccionProceso") + @"
                                ) grupo
                                ORDER BY grupo.CODCARGOEMPRESA, grupo.GRADO, grupo.SECUENCIA";
                        // Every branch compares against the same parameter name: the first
                        // placeholder comes from CrearParam, and the others reuse the name through
                        // NombreParam. This single value, the first Param in the request XML,
                        // filters all four branches.
                        Motor.ValorParam(cmdTransaccionFija, "CodProyeccionProceso", ResultadoParametro(0));
                        cmdTransaccionFija.Connection = cnBD;
                        // An empty result writes neither a header nor any detail line, but the
                        // file is still closed, stored and marked Terminado.
                        using (IDataReader Registros = cmdTransaccionFija.ExecuteReader())
                        {
                            while (Registros.Read())
                            {
                                // Runs at most once, because its body sets Encabezado to false.
                                // The reader is already on the first row, so the layout is chosen
                                // from that row's projection type.
                                while (Encabezado)
                                {
                                    sbContenidoArchivo = new StringBuilder();

                                    // Compared as text against "1", "2" and "3". Any other value
                                    // leaves the builder empty, and an empty header line and empty
                                    // detail lines are still passed to EscribirLinea.
                                    CodProyeccionTipo = Registros.GetValue(18).ToString() ;

                                    // Type 1 layout: 14 columns, with the projection periods
                                    // placed right after the process name and the projected value
                                    // last.
                                    if(CodProyeccionTipo.Equals("1"))
                                    {
                                        sbContenidoArchivo.Append("Codigo Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Periodos Proyectados" + cSeparador);
                                        sbContenidoArchivo.Append("Tipo Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Grado" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto Tipo" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("Valor" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Proyectado" + cSeparador);
                                    }

                                    // Type 2 layout: 18 columns, adding current staff, current
                                    // staff value, expanded staff, and periods with the value per
                                    // periods at the end.
                                    if (CodProyeccionTipo.Equals("2"))
                                    {
                                        sbContenidoArchivo.Append("Codigo Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Tipo Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Grado" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto Tipo" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("Valor" + cSeparador);
                                        sbContenidoArchivo.Append("Planta Actual" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Planta Actual" + cSeparador);
                                        sbContenidoArchivo.Append("Planta Ampliada" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Proyectado" + cSeparador);
                                        sbContenidoArchivo.Append("Periodos Proyectados" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Proyectado por Periodos" + cSeparador);
                                    }

                                    // Type 3 layout: 16 columns, adding the increment percentage
                                    // before the value, then periods and the value per periods.
                                    if (CodProyeccionTipo.Equals("3"))
                                    {
                                        sbContenidoArchivo.Append("Codigo Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Proyeccion Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Tipo Proceso" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo Empresa" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Cargo" + cSeparador);
                                        sbContenidoArchivo.Append("Grado" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto Tipo" + cSeparador);
                                        sbContenidoArchivo.Append("Codigo Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("Concepto" + cSeparador);
                                        sbContenidoArchivo.Append("% Incremento" + cSeparador);
                                        sbContenidoArchivo.Append("Valor" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Proyectado" + cSeparador);
                                        sbContenidoArchivo.Append("Periodos Proyectados" + cSeparador);
                                        sbContenidoArchivo.Append("Valor Proyectado por Periodos" + cSeparador);
                                    }

                                    if (bCterEspeciales) sbContenidoArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbContenidoArchivo);
                                    // The header uses the EscribirLinea overload without the line
                                    // counter, so lcontLinea starts counting at the first detail
                                    // row.
                                    prcHerramientas.EscribirLinea(sbContenidoArchivo, true, false);
                                    System.Globalization.NumberFormatInfo noinfo = new System.Globalization.NumberFormatInfo();
                                    noinfo.NumberDecimalSeparator = ",";
                                    // Reported once, after the header, before any detail row is
                                    // written.
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                                    Encabezado = false;
                                }

                                sbContenidoArchivo = new StringBuilder();

                                // Progress is written on the first row and on every 500th row
                                // after it. For example, with 1200 rows the state is updated at
                                // rows 1, 500 and 1000.
                                dFecha = dFecha + 1;
                                if(dFecha == 1 || dFecha % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFecha);

                                // Type 1 detail row, in the same order as its header: columns 0 to
                                // 11, then the value (12) and the projected value (16). The casts
                                // to decimal throw on a DBNull value, which ends the whole run in
                                // the catch block. GetValue(...)?.ToString() on a DBNull gives an
                                // empty field.
                                if (CodProyeccionTipo.Equals("1"))
                                {
                                    sbContenidoArchivo.Append(Registros.GetValue(0)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(1)?.ToString() + cSeparador);
                                    // ToString("0") prints the decimal with no fraction digits, so
                                    // 1234.56 becomes "1235".
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(2)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(3)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(4)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(5)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(6)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(7)?.ToString() + cSeparador);
                                    // The grade is written as ="value" so that a spreadsheet
                                    // opening the CSV reads it as literal text, for example
                                    // keeping leading zeros.
                                    sbContenidoArchivo.Append("=\"" + Registros.GetValue(8)?.ToString() + "\"" + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(9)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(10)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(11)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(12)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(16)).ToString("0"));

                                    // Type 1 rows go through special-character replacement here
                                    // and again after the layout blocks, so they are processed
                                    // twice.
                                    sbContenidoArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbContenidoArchivo);
                                }

                                // Type 2 detail row. It follows its header by skipping column 2
                                // early and appending periods (2) and value per periods (17) at
                                // the end. The values in columns 12, 14 and 16 are rounded to
                                // whole numbers.
                                if (CodProyeccionTipo.Equals("2"))
                                {
                                    sbContenidoArchivo.Append(Registros.GetValue(0)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(1)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(3)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(4)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(5)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(6)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(7)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append("=\"" + Registros.GetValue(8)?.ToString() + "\"" + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(9)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(10)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(11)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(12)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(13)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(14)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(15)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(16)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(2)).ToString("0") + cSeparador);
                                    // Appended with no separator and no explicit formatting, so it
                                    // is the last field of the line.
                                    sbContenidoArchivo.Append(Registros.GetValue(17));
                                }

                                // Type 3 detail row. The percentage (19) goes before the value.
                                // The projected value (16) is written with its default text form,
                                // not rounded like in the other layouts.
                                if (CodProyeccionTipo.Equals("3"))
                                {
                                    sbContenidoArchivo.Append(Registros.GetValue(0)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(1)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(3)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(4)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(5)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(6)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(7)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append("=\"" + Registros.GetValue(8)?.ToString() + "\"" + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(9)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(10)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(11)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(19)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(12)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(16)?.ToString() + cSeparador);
                                    sbContenidoArchivo.Append(((decimal)Registros.GetValue(2)).ToString("0") + cSeparador);
                                    sbContenidoArchivo.Append(Registros.GetValue(17));
                                }

                                sbContenidoArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbContenidoArchivo);
                                // Called while the reader is still on the current row, before that
                                // row's line is written.
                                prcHerramientas.GenerarNodoGuia(Registros);
                                // The returned count is kept and passed back in with the next row,
                                // so the helper keeps track of lines across the whole file.
                                lcontLinea = prcHerramientas.EscribirLinea(sbContenidoArchivo, true, false, lcontLinea);
                            }
                        }
                    }

                    // The file has to be finished before it is inserted, so closing the output
                    // comes before InsertarArchivoPlano.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                    // Stores the generated file against CodPeticion with the "CSV" type. Terminado
                    // is set only after this call succeeds.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                } 
            }

            catch (Exception ex)
            {
                // The exception is logged and then stored in full as the request's Error state
                // text. It is not rethrown, so callers of Ejecutar do not see it.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }

            finally
            {
                // Closes the connection only if it was created and left open. A failure before the
                // connection is assigned leaves cnBD null.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, request code and both flags
        /// that Ejecutar reads. With the default empty XML, the parameter lookup in Ejecutar throws
        /// and the request ends in Error.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD made in the constructor, so state changes from here on use
            // this instance.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        
        /// <summary>
        /// Returns the value of the Param at position iIndex inside Params of the first
        /// PeticionReporte element. The XML is parsed again on every call.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML); XmlNode nodo = doc.GetElementsByTagName("PeticionReporte")[0];
            // XmlNodeList returns null for an index past the last Param, so a missing parameter
            // shows up as a NullReferenceException on the next line.
            XmlNode oNodoParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal or this throws FormatException. Only Valor is returned.
            iCod = decimal.Parse(oNodoParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = oNodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" marks a date. With a null provider the current culture is used, and "/"
            // in the pattern matches that culture's date separator. Any other type is returned as
            // the raw string.
            if (sTipoDato == "F") oValor = DateTime.ParseExact(oNodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else oValor = oNodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
