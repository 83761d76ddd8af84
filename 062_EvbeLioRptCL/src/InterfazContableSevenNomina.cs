/*
 * Builds a tab-separated payroll accounting file from the liquidation tables and registers it
 * against a report request. Inicializar must run first: it stores the parameter XML, the request
 * code and two flags, and marks the request as started. Ejecutar then reads the date and three
 * filters from that XML through ResultadoParametro. It runs one query that joins four result sets
 * (incomes, net pay, deductions by third party and employer contributions) and writes one 25-field
 * line per row through HerramientasReportes. It updates the request state as it goes and sets it
 * to Error if any step throws.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;
using SpreadsheetLight;
// using EVROLIN.HG.Modelo; (no part declares this namespace)
using System.Security.Cryptography.X509Certificates;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Gets the database engine wrapper Motor from BaseBD and exposes the Inicializar/Ejecutar pair
    /// of IArchivosPLanos; an instance holds per-request state, so one request is set up and run at
    /// a time.
    /// </summary>
    class InterfazContableSevenNomina : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File writer shared by Ejecutar: it starts the file, receives each line and finally
        /// stores the finished file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Created and opened inside Ejecutar and disposed there; it is not reused between runs.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Request-state updater; it is replaced in Inicializar, so every state change in Ejecutar
        /// uses the instance made there.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private int iFila;

        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on every call, so it must be set by
        /// Inicializar before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request code that every state change and the final file insert are recorded against.
        /// </summary>
        Int64 CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both the file start and the file insert, so both calls see the same setting.
        /// </summary>
        bool bArchivoBase;
     
        /// <summary>
        /// Builds the helper objects on the shared Motor so they all work against the same engine
        /// as this class.
        /// </summary>
        public InterfazContableSevenNomina(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            iFila = 0;
        }

        /// <summary>
        /// Has the shape of a callback that takes one object, such as a thread or thread-pool
        /// start; the argument is ignored and all input comes from the fields set by Inicializar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation. It opens the connection, starts the file and reads the date
        /// parameter. It then builds and runs the query and writes each row. Last it closes the
        /// file, stores it and marks the request Terminado. Any exception is logged and the request
        /// is marked Error with the exception text; the connection is disposed in every case.
        /// </summary>
        public void Ejecutar()
        {
            // Every field, the last one included, is followed by a tab, so each written line ends
            // in a tab. The sql text is spliced right after the CODNOMINA condition of all four
            // branches, so extra conditions put there would apply to every branch alike.
            string separador = "\t", sql = "";
            // Row counter used only for the progress messages.
            decimal iRegistros;
            iRegistros = 0;
            // The date parameter is read as a DateTime and later sent to the query as text in
            // yyyyMMdd form.
            DateTime fecha;

            // One buffer reused for every row; it is cleared at the start of each row, not
            // reallocated.
            System.Text.StringBuilder strLinea = new StringBuilder();

            // The outer catch covers the connection opening, parameter parsing, the query and the
            // file steps, so a failure in any of them ends up as an Error state on the request.
            try
            {
                /* Creando la conexión a la BD */
                cnBD = Motor.CrearConnection();

                // This inner try makes sure the connection is disposed even when the file steps
                // fail; the outer finally then closes it only if it still reports itself open.
                try
                {
                    /* Se abre la conexión */
                    cnBD.Open();

                    /* Inicializando valores del reporte */
                    prcHerramientas.inicializarGeneracionArchivo("InterfazContableSevenNomina", "InterfazContableSevenNomina", bArchivoBase);
                    
                    /* se capturan los parametros obligarios para el procesamiento y se guardan en una variable local */
                    fecha = DateTime.Parse(ResultadoParametro(0).ToString());

                    /* Se crea el command y se relaciona a la conexión de BD */
                    IDbCommand cm = Motor.CrearCommand(cnBD);

                    try
                    {

                        /* Acciones que realiza la consulta:
                            1. Ingresos con cuenta tipo C, sumados por empleado (sin la cuenta 250501).
                            2. Neto con cuenta 250501: ingresos de la cuenta 250501 menos deducciones.
                            3. Deducciones detalladas por proveedor (NIT del tercero).
                            4. Aportes patronales con tipo concepto A y P, agrupados.
                            5. Proveedor: se trae el NIT del tercero (left join) y cuando no está va el empleado por la condición CASE; en deducciones y aportes la sucursal y el centro de costo van fijos en la consulta.
                          */

                    // se ejecuta la consulta que trae los registros de acuerdo a los parametros dados
                    cm.CommandText = string.Format(@" WITH CONCEPTOSEXCLUIRENDEDUCCIONES AS (
    SELECT CODCONCEPTO
    FROM COLECCIONCONCEPTO_TCL
    WHERE CODCOLECCION = 'INTCSEVEN_CONCAEXCLU'
  )
  SELECT 
          Empresa,
          TipoOperacion, 
          ROW_NUMBER() OVER (ORDER BY TipoOperacion) AS NumeroCuenta,
          Fecha, 
          CodSucursal, 
          Proveedor, 
          DetalleProveedor, 
          Tipo, 
          NumeroFactura, 
          PrefijoFactura, 
          CuentaContable, 
          Moneda, 
          FechaTasa, 
          ValorTasa, 
          FechaVencimiento, 
          SUM(Valor) AS Valor, 
          DiasGraciaCorriente, 
          DiasGraciaMora, 
          PorcentajeParaInteresCorriente, 
          PorcentajeParaInteresMora, 
          Descripcion, 
          CodCentroCosto, 
          Proyecto, 
          AreaNegocio, 
          PorcentajeDistribucion
   FROM  
    (
        /*Consulta de ingresos  */
        SELECT 1 AS Empresa,
              '6017' AS TipoOperacion, 
              1 AS NumeroCuenta,
              {0} AS Fecha,
              ALIASSUCURSAL.CODSALIDA AS CodSucursal, 
              LIQUIDACION_TCL.CODEMPLEADO AS Proveedor, 
              1 AS DetalleProveedor, 
              'F' AS Tipo, 
              0 AS NumeroFactura, 
              '.' AS PrefijoFactura, 
              CUENTACONCEPTO_TCL.CODCUENTA AS CuentaContable, 
              20 AS Moneda,
              {1} AS FechaTasa,
              0 AS ValorTasa,
              {2} AS FechaVencimiento,
              SUM(LIQUIDACION_TCL.VALOR) AS Valor, 
              0 AS DiasGraciaCorriente, 
              0 AS DiasGraciaMora, 
              0 AS PorcentajeParaInteresCorriente, 
              0 AS PorcentajeParaInteresMora, 
              PROCESOLIQUIDACION_TCL.NOMINA AS Descripcion, 
              CENTROCOSTO_TPP.CODALTERNO AS CodCentroCosto,
              0 AS Proyecto, 
              0 AS AreaNegocio, 
              0 AS PorcentajeDistribucion
        FROM LIQUIDACION_TCL
        INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
        INNER JOIN CUENTACONCEPTO_TCL ON LIQUIDACION_TCL.CODCONCEPTO = CUENTACONCEPTO_TCL.CODCONCEPTO AND
                                        LIQUIDACION_TCL.CTACREDITO = CUENTACONCEPTO_TCL.CODCUENTA
        INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
        INNER JOIN ESQUEMAGRUPO_TCL ON ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = ESQUEMAGRUPO_TCL.CODESQUEMAGRUPO
        INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA
        INNER JOIN GRUPOPROCEDENCIA_TCL ON GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = GRUPOPROCEDENCIA_TCL.CODGRUPOPROCEDENCIA
        INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
                                        LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
        INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO
        INNER JOIN (SELECT CODENTRADA, CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'INTCSEVEN_SUCURSAL') ALIASSUCURSAL ON VINCULACIONDET_TPP.CODSUCURSAL = ALIASSUCURSAL.CODENTRADA
        LEFT JOIN TERCEROS_TCL ON LIQUIDACION_TCL.CODTERCERO = TERCEROS_TCL.CODTERCERO
        WHERE CUENTACONCEPTO_TCL.CUENTATIPO = 'C' AND
              LIQUIDACION_TCL.VALOR <> 0 AND
              LIQUIDACION_TCL.TIPOCONCEPTO = 'I' AND
              CUENTACONCEPTO_TCL.CODCUENTA <> '250501' AND
          GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = {3} AND
          ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = {4} AND
          LIQUIDACION_TCL.CODNOMINA = {5} {6}
      GROUP BY LIQUIDACION_TCL.CODEMPLEADO,
                 CUENTACONCEPTO_TCL.CODCUENTA,
                 PROCESOLIQUIDACION_TCL.NOMINA,
                 CUENTACONCEPTO_TCL.CODCONCEPTO,
                ALIASSUCURSAL.CODSALIDA,
                CENTROCOSTO_TPP.CODALTERNO
        UNION ALL
        /* Consulta NETO */
        SELECT  1 AS Empresa,
                '6017' AS TipoOperacion, 
                1 AS NumeroCuenta, 
                {7} AS Fecha,
                ALIASSUCURSAL.CODSALIDA AS CodSucursal, 
                LIQUIDACION_TCL.CODEMPLEADO AS Proveedor, 
                1 AS DetalleProveedor, 
                'F' AS Tipo, 
                0 AS NumeroFactura, 
                '.' AS PrefijoFactura, 
                '250501' AS CuentaContable, 
                20 AS Moneda,
                {8} AS FechaTasa,
                0 AS ValorTasa,
              {9} AS FechaVencimiento,
                SUM(CASE WHEN LIQUIDACION_TCL.TipoConcepto = 'I' AND LIQUIDACION_TCL.CTACREDITO = 250501 THEN Valor ELSE 0 END) - SUM(CASE WHEN LIQUIDACION_TCL.TipoConcepto = 'D' THEN LIQUIDACION_TCL.Valor ELSE 0 END) AS Valor, 
                0 AS DiasGraciaCorriente, 
                0 AS DiasGraciaMora, 
                0 AS PorcentajeParaInteresCorriente, 
                0 AS PorcentajeParaInteresMora, 
                PROCESOLIQUIDACION_TCL.NOMINA AS Descripcion, 
                CENTROCOSTO_TPP.CODALTERNO AS CodCentroCosto,
                0 AS Proyecto, 
                0 AS AreaNegocio, 
                0 AS PorcentajeDistribucion
        FROM LIQUIDACION_TCL
        INNER JOIN CUENTACONCEPTO_TCL ON LIQUIDACION_TCL.CODCONCEPTO = CUENTACONCEPTO_TCL.CODCONCEPTO AND
                                           LIQUIDACION_TCL.CTACREDITO = CUENTACONCEPTO_TCL.CODCUENTA
        INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
        INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
                                        LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
        INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA 
        INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
        INNER JOIN CENTROCOSTO_TPP ON VINCULACIONDET_TPP.CODCENTROCOSTO = CENTROCOSTO_TPP.CODCENTROCOSTO 
        INNER JOIN (SELECT CODENTRADA, CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'INTCSEVEN_SUCURSAL') ALIASSUCURSAL ON VINCULACIONDET_TPP.CODSUCURSAL = ALIASSUCURSAL.CODENTRADA
        WHERE CUENTACONCEPTO_TCL.CUENTATIPO = 'C' AND
              LIQUIDACION_TCL.TIPOCONCEPTO IN ('I','D') AND
           GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = {10} AND
          ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = {11} AND
          LIQUIDACION_TCL.CODNOMINA = {12} {13}
      GROUP BY  LIQUIDACION_TCL.CODEMPLEADO, 
                  ALIASSUCURSAL.CODSALIDA,
                  PROCESOLIQUIDACION_TCL.NOMINA,
                  CENTROCOSTO_TPP.CODALTERNO
        UNION ALL
        /* Consulta deducciones detalladas */
        SELECT  1 AS Empresa,
                 '6017' AS TipoOperacion, 
                 1 AS NumeroCuenta, 
                 {14} AS Fecha,
                 '01'AS CodSucursal, 
                 TERCEROS_TCL.NIT AS Proveedor,
                1 AS DetalleProveedor, 
                 'F' AS Tipo, 
                 0 AS NumeroFactura, 
                 '.' AS PrefijoFactura, 
                 CUENTACONCEPTO_TCL.CODCUENTA AS CuentaContable, 
                 20 AS Moneda,
                {15} AS FechaTasa,
                0 AS ValorTasa,
                {16} AS FechaVencimiento,
                SUM(LIQUIDACION_TCL.VALOR) AS Valor, 
                 0 AS DiasGraciaCorriente, 
                 0 AS DiasGraciaMora, 
                 0 AS PorcentajeParaInteresCorriente, 
                 0 AS PorcentajeParaInteresMora, 
                 PROCESOLIQUIDACION_TCL.NOMINA AS Descripcion, 
                '02216' AS CodCentroCosto,
                0 AS Proyecto, 
                 0 AS AreaNegocio, 
                 0 AS PorcentajeDistribucion
            FROM LIQUIDACION_TCL
            INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
            INNER JOIN CUENTACONCEPTO_TCL ON LIQUIDACION_TCL.CODCONCEPTO = CUENTACONCEPTO_TCL.CODCONCEPTO AND
                                             LIQUIDACION_TCL.CTACREDITO = CUENTACONCEPTO_TCL.CODCUENTA
            INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
            INNER JOIN ESQUEMAGRUPO_TCL ON ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = ESQUEMAGRUPO_TCL.CODESQUEMAGRUPO
            INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA
            INNER JOIN GRUPOPROCEDENCIA_TCL ON GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = GRUPOPROCEDENCIA_TCL.CODGRUPOPROCEDENCIA
            INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
                                             LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
            LEFT JOIN TERCEROS_TCL ON LIQUIDACION_TCL.CODTERCERO = TERCEROS_TCL.CODTERCERO
            WHERE CUENTACONCEPTO_TCL.CUENTATIPO = 'C' AND
                  LIQUIDACION_TCL.VALOR <> 0 AND
                  LIQUIDACION_TCL.TIPOCONCEPTO = 'D' AND
                  LIQUIDACION_TCL.CODCONCEPTO NOT IN (SELECT CODCONCEPTO FROM CONCEPTOSEXCLUIRENDEDUCCIONES) AND
           GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = {17} AND
          ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = {18} AND
          LIQUIDACION_TCL.CODNOMINA = {19} {20}
        GROUP BY TERCEROS_TCL.NIT, CUENTACONCEPTO_TCL.CODCUENTA, PROCESOLIQUIDACION_TCL.NOMINA
  UNION ALL
  /* Consulta aportes patronales agrupados */
  SELECT EMPRESA,TIPOOPERACION, 1 NumeroCuenta, {21} AS Fecha, CODSUCURSAL,PROVEEDOR,DETALLEPROVEEDOR,TIPO,NUMEROFACTURA,PREFIJOFACTURA, CUENTACONTABLE, MONEDA, {22} AS FechaTasa, VALORTASA, {23} AS FechaVencimiento, SUM(VALOR) VALOR, DIASGRACIACORRIENTE,DIASGRACIAMORA,PORCENTAJEPARAINTERESCORRIENTE,PORCENTAJEPARAINTERESMORA,DESCRIPCION,CODCENTROCOSTO,PROYECTO,AREANEGOCIO,PORCENTAJEDISTRIBUCION FROM (
 SELECT  1 AS Empresa,
            CASE WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENCCF') 
             THEN '6018'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENICBF')
             THEN '6019'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENSENA')
             THEN '6022'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENSALUD')
             THEN '6017'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENPENSION')
             THEN '6017'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENRIESGO')
             THEN '6017'
             WHEN CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION='SEVENCESAN')
             THEN '6017'
         END AS TipoOperacion, 
         RANK() OVER (ORDER BY CUENTACONCEPTO_TCL.CODCONCEPTO) AS NumeroCuenta, 
          {24} AS Fecha,
          '01' AS CodSucursal, 
          CASE WHEN TERCEROS_TCL.NIT IS NOT NULL THEN TERCEROS_TCL.NIT ELSE LIQUIDACION_TCL.CODEMPLEADO END AS Proveedor, 
          1 AS DetalleProveedor, 
          'F' AS Tipo, 
          0 AS NumeroFactura, 
          '.' AS PrefijoFactura, 
          CUENTACONCEPTO_TCL.CODCUENTA AS CuentaContable, 
          20 AS Moneda,
         {25} AS FechaTasa,
         0 AS ValorTasa,
         {26} AS FechaVencimiento,
         SUM(LIQUIDACION_TCL.VALOR) AS Valor, 
          0 AS DiasGraciaCorriente, 
          0 AS DiasGraciaMora, 
          0 AS PorcentajeParaInteresCorriente, 
          0 AS PorcentajeParaInteresMora, 
          PROCESOLIQUIDACION_TCL.NOMINA AS Descripcion, 
          '202216' AS CodCentroCosto,
          0 AS Proyecto, 
          0 AS AreaNegocio, 
          0 AS PorcentajeDistribucion
  FROM LIQUIDACION_TCL
  INNER JOIN PROCESOLIQUIDACION_TCL ON LIQUIDACION_TCL.CODNOMINA = PROCESOLIQUIDACION_TCL.CODNOMINA
  INNER JOIN CUENTACONCEPTO_TCL ON LIQUIDACION_TCL.CODCONCEPTO = CUENTACONCEPTO_TCL.CODCONCEPTO AND
                                   LIQUIDACION_TCL.CTACREDITO = CUENTACONCEPTO_TCL.CODCUENTA
  INNER JOIN ESQUEMAGRUPODET_TCL ON LIQUIDACION_TCL.CODESQUEMA = ESQUEMAGRUPODET_TCL.CODESQUEMA
  INNER JOIN ESQUEMAGRUPO_TCL ON ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = ESQUEMAGRUPO_TCL.CODESQUEMAGRUPO
  INNER JOIN GRUPOPROCEDENCIADET_TCL ON LIQUIDACION_TCL.CODPROCEDENCIA = GRUPOPROCEDENCIADET_TCL.CODPROCEDENCIA
  INNER JOIN GRUPOPROCEDENCIA_TCL ON GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = GRUPOPROCEDENCIA_TCL.CODGRUPOPROCEDENCIA
  INNER JOIN VINCULACIONDET_TPP ON LIQUIDACION_TCL.NUMVINCULACION = VINCULACIONDET_TPP.NUMVINCULACION AND
                                   LIQUIDACION_TCL.VINCULACIONDET = VINCULACIONDET_TPP.VINCULACIONDET
  LEFT JOIN TERCEROS_TCL ON LIQUIDACION_TCL.CODTERCERO = TERCEROS_TCL.CODTERCERO
  WHERE CUENTACONCEPTO_TCL.CUENTATIPO = 'C' AND
        LIQUIDACION_TCL.VALOR <> 0 AND
        LIQUIDACION_TCL.TIPOCONCEPTO IN('A','P') AND
        CUENTACONCEPTO_TCL.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION IN ('SEVENCCF','SEVENICBF','SEVENSENA','SEVENSALUD','SEVENPENSION','SEVENRIESGO','SEVENCESAN' )) AND
          GRUPOPROCEDENCIADET_TCL.CODGRUPOPROCEDENCIA = {27} AND
          ESQUEMAGRUPODET_TCL.CODESQUEMAGRUPO = {28} AND
          LIQUIDACION_TCL.CODNOMINA = {29} {30}
GROUP BY CUENTACONCEPTO_TCL.CODCONCEPTO,
           CASE WHEN TERCEROS_TCL.NIT IS NOT NULL THEN TERCEROS_TCL.NIT ELSE LIQUIDACION_TCL.CODEMPLEADO END,
           CUENTACONCEPTO_TCL.CODCUENTA,
           PROCESOLIQUIDACION_TCL.NOMINA
         ) INFOINGRESOS
 GROUP BY Empresa,TipoOperacion,Fecha, CodSucursal, Proveedor, DetalleProveedor, Tipo, NumeroFactura, PrefijoFactura, CuentaContable, Moneda, FechaTasa, ValorTasa, FechaVencimiento, Valor, DiasGraciaCorriente, DiasGraciaMora, PorcentajeParaInteresCorriente, PorcentajeParaInteresMora, Descripcion, CodCentroCosto, Proyecto, AreaNegocio, PorcentajeDistribucion)
 GROUP BY Empresa,
          TipoOperacion, 
           Fecha, 
           CodSucursal, 
           Proveedor, 
           DetalleProveedor, 
           Tipo, 
           NumeroFactura, 
           PrefijoFactura, 
           CuentaContable, 
           Moneda, 
           FechaTasa, 
           ValorTasa, 
           FechaVencimiento, 
           DiasGraciaCorriente, 
           DiasGraciaMora, 
           PorcentajeParaInteresCorriente, 
           PorcentajeParaInteresMora, 
           Descripcion, 
           CodCentroCosto, 
           Proyecto, 
           AreaNegocio, 
           PorcentajeDistribucion
 "
, Motor.CrearParam(cm, "FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.CrearParam(cm, "Procedencias"),
Motor.CrearParam(cm, "Esquemas"), Motor.CrearParam(cm, "Liquidacion"), sql,
Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("Procedencias"), Motor.NombreParam("Esquemas"), Motor.NombreParam("Liquidacion"), sql,
Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("Procedencias"), Motor.NombreParam("Esquemas"), Motor.NombreParam("Liquidacion"), sql,
Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("FechaMovimiento"), Motor.NombreParam("Procedencias"), Motor.NombreParam("Esquemas"), Motor.NombreParam("Liquidacion"), sql);

                        /* se crean los parametros del command con sus valores correspondientes*/
                        Motor.ValorParam(cm, "FechaMovimiento", fecha.ToString("yyyyMMdd"));
                        // Request parameter 1 feeds the scheme-group filter.
                        Motor.ValorParam(cm, "Esquemas", ResultadoParametro(1));
                        // Request parameter 2 feeds the origin-group filter.
                        Motor.ValorParam(cm, "Procedencias", ResultadoParametro(2));
                        // Request parameter 3 feeds the liquidation filter. Each of these three is
                        // compared with "=" in the SQL, so each must be a single value; it is
                        // passed as the string from the XML unless its TipoDato is F.
                        Motor.ValorParam(cm, "Liquidacion", ResultadoParametro(3));

                        
                        /* Se indica el tiempo máximo de espera para que se ejecute la consulta */
                        cm.CommandTimeout = 1000;



                        /* se procesa el reader y se recorre registro a registro para escribir en el archivo el resultado */
                        using (IDataReader dr = Motor.EjecutarReader(cm))
                        {
                            // With no matching rows the loop never runs, and an empty file is
                            // still finished, stored and marked Terminado.
                            while (dr.Read())
                            {
                                iRegistros++;
                                // Progress is written on the first row and on each multiple of
                                // 500; for 1,200 rows the messages show rows 1, 500 and 1000.
                                if (iRegistros == 1 || iRegistros % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegistros.ToString());

                                // Reader indexes follow the outer SELECT order: 2 is the
                                // renumbered NumeroCuenta, 10 the account and 15 the summed Valor.
                                // Reordering that SELECT changes the file layout. A NULL column
                                // such as a missing provider NIT is written as an empty field,
                                // because DBNull converts to an empty string.
                                strLinea.Clear();

                                /* Se llena la linea con la información del resultado de la consulta dependiendo del tipo de registro (Detalle)*/
                                strLinea.Append(dr.GetValue(0).ToString() + separador);     // 1
                                strLinea.Append(dr.GetValue(1).ToString() + separador);     // 2 
                                strLinea.Append(dr.GetValue(2).ToString() + separador);     // 3 
                                strLinea.Append(dr.GetValue(3).ToString() + separador);     // 4 
                                strLinea.Append(dr.GetValue(4).ToString() + separador);     // 5 
                                strLinea.Append(dr.GetValue(5).ToString() + separador);     // 6 
                                strLinea.Append(dr.GetValue(6).ToString() + separador);     // 7 
                                strLinea.Append(dr.GetValue(7).ToString() + separador);     // 8 
                                strLinea.Append(dr.GetValue(8).ToString() + separador);     // 9 
                                strLinea.Append(dr.GetValue(9).ToString() + separador);     // 10
                                strLinea.Append(dr.GetValue(10).ToString() + separador);    // 11
                                strLinea.Append(dr.GetValue(11).ToString() + separador);    // 12
                                strLinea.Append(dr.GetValue(12).ToString() + separador);    // 13
                                strLinea.Append(dr.GetValue(13).ToString() + separador);    // 14
                                strLinea.Append(dr.GetValue(14).ToString() + separador);    // 15
                                strLinea.Append(dr.GetValue(15).ToString() + separador);    // 16
                                strLinea.Append(dr.GetValue(16).ToString() + separador);    // 17
                                strLinea.Append(dr.GetValue(17).ToString() + separador);    // 18
                                strLinea.Append(dr.GetValue(18).ToString() + separador);    // 19
                                strLinea.Append(dr.GetValue(19).ToString() + separador);    // 20
                                strLinea.Append(dr.GetValue(20).ToString() + separador);    // 21
                                strLinea.Append(dr.GetValue(21).ToString() + separador);    // 22
                                strLinea.Append(dr.GetValue(22).ToString() + separador);    // 23
                                strLinea.Append(dr.GetValue(23).ToString() + separador);    // 24
                                strLinea.Append(dr.GetValue(24).ToString() + separador);    // 25

                                /* Se revisa si se indicó el parametro de caracteres especiales, si es así se hace el cambio */
                                if (bCterEspeciales)
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);

                                /* Se genera el nodo guia */
                                prcHerramientas.GenerarNodoGuia(dr);

                                /* Se escribe la linea en el archivo */
                                prcHerramientas.EscribirLinea(strLinea, true, false);
                            }
                        }
                    }
                    finally
                    {
                        /* Se libera los recursos del command */
                        if (cm != null)
                            cm.Dispose();
                    }

                    /* Terminar el archivo */
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file is finished before it is inserted, so the stored file holds every
                    // line written above.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // This state is recorded before the insert, so a failure during the insert
                    // leaves this message as the last progress state before the Error.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the generated file for this request with a txt extension; the same
                    // bArchivoBase flag that started the file decides where it is kept.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);

                    // Terminado is set only after the insert succeeds.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
                finally
                {
                    /* Se libera los recursos de la conexión */
                    if (cnBD != null)
                        cnBD.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The error is logged first; the request then gets the full exception text, so a
                // failure shows up on the request and not only in the log.
                UtilHG.EventoCatch(ex);
                /* hubo algun error en el procesamiento del reporte se indica que ocurrido */
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                /* Se valida que la conexión se encuentre abierta, en caso de estarlo, se procede a cerrarla */
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Método que se encarga del guardar la información necesaria para la generación del reporte
        /// </summary>
        /// <param name="ParamXML">Parametros adicionales del reporte</param>
        /// <param name="pCodPeticion">Codigo de la petición del reporte</param>
        /// <param name="CterEspeciales">Indica si se deben o no remplazar los caractares especiales</param>
        /// <param name="ArchivoBase">Indica si se debe o no guardar en el repositorio</param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Stores the inputs that Ejecutar and ResultadoParametro read later; calling Ejecutar
            // without this leaves the XML empty, so the first parameter read fails and the request
            // is marked Error.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // The updater is rebuilt on the same Motor, and the request is marked in process with
            // "Iniciando..." before any work begins.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Método que se encarga de retornar un parametro del XML de reporte indicando el indice del parametro
        /// </summary>
        /// <returns>Un objecto del parametro de acuerdo a su tipo de datos</returns>
        private object ResultadoParametro(int iIndex)
        {
            // Reads parameter number iIndex, counted from zero, from PeticionReporte/Params/Param.
            // Type F values are parsed from yyyy/MM/dd into a DateTime, and every other type comes
            // back as the raw text of Valor.
            decimal i;
            object oRetorno;
            string Campo;

            /* Se carga el XML */
            XmlDocument DatosXML = new XmlDocument();
            // The XML is parsed again on every call, so each parameter read costs one full parse
            // of sParamXML.
            DatosXML.LoadXml(sParamXML);

            /* Se captura el nodo principal de la petición del reporte */
            XmlNode Peticion = DatosXML.GetElementsByTagName("PeticionReporte")[0];

            /* Se extrae el nodo del parametro solicitado */
            XmlNode xParam = Peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            /* Se extraen los valores del nodo parametro */
            i = decimal.Parse(xParam.SelectSingleNode("Cod").InnerText);
            // A missing Param at that index, or a missing child node, gives a null node and the
            // call throws; Ejecutar's catch turns that into an Error state.
            Campo = xParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Only the exact code F is treated as a date; a date value not in yyyy/MM/dd form
            // makes ParseExact throw.
            if (Campo == "F")
                oRetorno = DateTime.ParseExact(xParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRetorno = xParam.SelectSingleNode("Valor").InnerText.ToString();

            /* Retorma el valor del parametro */
            return oRetorno;
        }

    }
}
