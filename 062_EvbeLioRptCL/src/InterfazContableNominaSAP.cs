using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator used through IArchivosPLanos; all database access goes through the Motor
    /// handed to the BaseBD base class.
    /// </summary>
    public class InterfazContableNominaSAP : BaseBD, IArchivosPLanos
    {
        private string sNombreClase;       // Nombre de clase Actual
        private string sModulo;            // Modulo Actual
        private string sEspacioNombres;    // Espacio de nombres
        /// <summary>
        /// Parsed again on every ResultadoParametro call; until Inicializar sets it, it is empty
        /// and any parameter read throws.
        /// </summary>
        private string sParamXML = "";     // Parametros de entrada en Formato XML
        /// <summary>
        /// Used in every status update Ejecutar makes; it stays 0 until Inicializar assigns it.
        /// </summary>
        private long lCodPeticion;         // Codigo de peticion del reporte
        private bool bCterEspeciales;      // Caracteres Especiales
        private bool bArchivoBase;         // Archivo Base
        /// <summary>
        /// Assigned by the using block in Ejecutar and checked again in its finally block.
        /// </summary>
        public IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private HerramientasReportes prcHerramientas;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// One buffer reused for every output line; it is cleared before each detail line and
        /// before the closing line.
        /// </summary>
        private StringBuilder sbLinea;
        /// <summary>
        /// Builds the helpers from the engine passed to the base class. bdPeticion is created here
        /// and created again by Inicializar.
        /// </summary>
        public InterfazContableNominaSAP(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Keeps the last two characters of the namespace; for "EvbeLio.Rpt.CL" that gives
            // "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }
        /// <summary>
        /// Accepts an object argument and ignores it, so callers that pass a state object can run
        /// the same generation.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole export in one pass: query, per-row lines, closing balance line, then
        /// storing the file and the final status. Any exception ends in the catch, which sets the
        /// request to Error.
        /// </summary>
        public void Ejecutar()
        {
            // The report name and the cache prefix are both passed to
            // inicializarGeneracionArchivo.
            string ArchivoRepo = "InterfazContableNominaSAP";
            string PrefijoCache = "InterfazContableNominaSAP";
            // Every field except the last on a line is followed by a tab.
            string Separador = "\t";
            int iCantidadRegistros = 0;
            decimal sTotalDevengados;
            sTotalDevengados = 0m;
            // Takes column 7 of the first written row, which is the company NIT followed by its
            // check digit.
            decimal sNitEmpresa;
            sNitEmpresa = 0m;
            // The padded parameter 3 captured from the first written row; the closing line starts
            // with it.
            string sCTXOT = string.Empty;
            IDbCommand cmdBD;
            IDataReader drBD;
            try
            {
                // The using block assigns the field cnBD, so the finally block below sees the same
                // connection.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call so that the lines have a file to go
                    // to.
                    prcHerramientas.inicializarGeneracionArchivo(ArchivoRepo, PrefijoCache, bArchivoBase);
                    sbLinea = new StringBuilder();
                    using (cmdBD = Motor.CrearCommand(cnBD))
                    {
                        // The expression CASE WHEN VC.CODENCARGO IS NULL picks CODCARGOTIPO, or
                        // CODCARGOTIPOENCARGO when there is an encargo. For an F row, if the
                        // position-4 VALORLISTA_FRH lookup returns a value, the row is reported as
                        // type D with tercero 0, DV 0 and NIT taken from that lookup; otherwise it
                        // keeps F and the third party's own data. RJ and RI prefix the class to
                        // the concept code for the lookup key. D rows use concept plus tercero,
                        // except RI. Every SELECT expression is repeated in GROUP BY and must be
                        // changed in both places.
                        cmdBD.CommandText = @" 
                                                   SELECT                                                               
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN L.TIPOCONCEPTO ELSE 'D' END
                                                            ELSE L.TIPOCONCEPTO END TIPOCONCEPTO,
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN L.CODTERCERO ELSE 0 END
                                                            ELSE L.CODTERCERO END CODTERCERO,
                                                        CASE L.TIPOCONCEPTO 
                                                            WHEN 'D' THEN ( CASE WHEN L.CLASECONCEPTO IN('RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, 0,L.CODCENTROCOSTO) ELSE 
                                                            VALORLISTA_FRH('INCONNOSAPV',TO_CHAR(L.CODCONCEPTO) || To_CHAR(L.CODTERCERO) ,1, 0,L.CODCENTROCOSTO) END  )
                                                            WHEN 'I' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                    END)
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                    END)         
                                                        END ALIASCONCEPTO,
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN TC.DV ELSE 0 END
                                                            ELSE TC.DV END  DIGITOVERIFICACIONTERCERO,
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END)
                                                            ELSE " + Motor.Sql.ConvChar("TC.NIT") + @" END NITTERCERO, 
                                                        '1',
                                                        SUM(L.VALOR) TOTAL,
                                                        E.NITEMPRESA" + Motor.Sql.Concat() + @"E.DIGITOVERIFICACION,
                                                        CASE L.TIPOCONCEPTO 
                                                            WHEN 'D' THEN ( CASE WHEN L.CLASECONCEPTO IN('RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, 0,L.CODCENTROCOSTO) ELSE 
                                                            VALORLISTA_FRH('INCONNOSAPV',TO_CHAR(L.CODCONCEPTO) || To_CHAR(L.CODTERCERO) ,2, 0,L.CODCENTROCOSTO) END )
                                                            WHEN 'I' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                            END)
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                            END)  
                                                        END DESCRIPCION,
                                                        E.NITEMPRESA,
                                                        CASE WHEN L.CLASECONCEPTO IN ('VN', 'RJ') THEN 'VNRJ' ELSE L.CLASECONCEPTO END CLASECONCEPTO
                                                      FROM 
                                                          LIQUIDACIONBASE_TCL LB 
                                                          INNER JOIN LIQUIDACION_TCL L  ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION 
                                                          INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = LB.VINCULACIONDET  
                                                          INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VC ON VD.NUMVINCULACION = VC.NUMVINCULACION AND VD.VINCULACIONDET = VC.VINCULACIONDET 
                                                          LEFT JOIN TERCEROS_TCL TC ON TC.CODTERCERO = L.CODTERCERO,
                                                          EMPRESA_TPP E 
                                                      WHERE 1 = 1
                                                        AND L.CODNOMINA = " + Motor.CrearParam(cmdBD, "Liquidacion") + @"
                                                        AND L.TIPOCONCEPTO IN('I','D', 'F')                                                         
                                                        AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdBD, "CentroCosto") + Motor.Sql.Concat() + @"'%'
                                                        AND (CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END = " + Motor.Sql.ConvChar(Motor.CrearParam(cmdBD, "CargoTipo")) + @" OR " + Motor.Sql.ConvChar(Motor.NombreParam("CargoTipo")) + @" = '9')
                                                    GROUP BY                                                              
                                                       CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN L.TIPOCONCEPTO ELSE 'D' END
                                                            ELSE L.TIPOCONCEPTO END,
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN L.CODTERCERO ELSE 0 END
                                                            ELSE L.CODTERCERO END,
                                                        CASE L.TIPOCONCEPTO 
                                                            WHEN 'D' THEN ( CASE WHEN L.CLASECONCEPTO IN('RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, 0,L.CODCENTROCOSTO) ELSE 
                                                            VALORLISTA_FRH('INCONNOSAPV',TO_CHAR(L.CODCONCEPTO) || To_CHAR(L.CODTERCERO) ,1, 0,L.CODCENTROCOSTO) END  )
                                                            WHEN 'I' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                    END)
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,1, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                    END)         
                                                        END,                                                        
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN CASE WHEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END) is null THEN TC.DV ELSE 0 END
                                                            ELSE TC.DV END ,
                                                        CASE L.TIPOCONCEPTO
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                   WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                              ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,4, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                                       END)
                                                            ELSE " + Motor.Sql.ConvChar("TC.NIT") + @" END,                                                         
                                                        E.NITEMPRESA" + Motor.Sql.Concat() + @"E.DIGITOVERIFICACION,
                                                         CASE L.TIPOCONCEPTO 
                                                            WHEN 'D' THEN ( CASE WHEN L.CLASECONCEPTO IN('RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, 0,L.CODCENTROCOSTO) ELSE 
                                                            VALORLISTA_FRH('INCONNOSAPV',TO_CHAR(L.CODCONCEPTO) || To_CHAR(L.CODTERCERO) ,2, 0,L.CODCENTROCOSTO) END )
                                                            WHEN 'I' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                            END)
                                                            WHEN 'F' THEN ( CASE WHEN L.CLASECONCEPTO IN('VN')  THEN VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                                WHEN L.CLASECONCEPTO IN('RJ','RI') THEN VALORLISTA_FRH('INCONNOSAPV',L.CLASECONCEPTO || L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO) 
                                                                            ELSE VALORLISTA_FRH('INCONNOSAPV',L.CODCONCEPTO,2, CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END, L.CODCENTROCOSTO)
                                                            END)  
                                                        END,
                                                        E.NITEMPRESA,
                                                        CASE WHEN L.CLASECONCEPTO IN ('VN', 'RJ') THEN 'VNRJ' ELSE L.CLASECONCEPTO END 
                                                        ORDER BY 1 DESC, 3";

                        // Parameters are read by position: 0 is the liquidation, 1 the cost-centre
                        // prefix matched with LIKE prefix||'%' (an empty value matches every
                        // centre), and 2 the cargo type, where '9' turns off the cargo filter.
                        Motor.ValorParam(cmdBD, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdBD, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cmdBD, "CargoTipo", ResultadoParametro(2));

                        using (drBD = cmdBD.ExecuteReader())
                        {
                            while (drBD.Read())
                            {
                                // Rows with an empty alias, such as those with no list match, are
                                // skipped entirely: they are not counted, not totalled and not
                                // written. A DBNull alias converts to "", so it is skipped too.
                                if (drBD.GetValue(2).ToString() != "" && drBD.GetValue(2).ToString() != null)
                                {
                                    iCantidadRegistros++;
                                    // Status updates on the first row and every 500th row, for
                                    // example rows 1, 500 and 1000, which limits writes to the
                                    // request table.
                                    if (iCantidadRegistros == 1 || iCantidadRegistros % 500 == 0)
                                        bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCantidadRegistros.ToString());
                                    sbLinea.Clear();
                                    // The type is compared as an object to the string literal, so
                                    // it relies on the reader returning a string. A summed value
                                    // that does not parse as decimal throws into the catch.
                                    if (!string.IsNullOrWhiteSpace(drBD.GetValue(0).ToString()) && drBD.GetValue(0).Equals("I"))
                                        sTotalDevengados += decimal.Parse(drBD.GetValue(6).ToString());
                                    else if (!string.IsNullOrWhiteSpace(drBD.GetValue(0).ToString()) && drBD.GetValue(0).Equals("F"))
                                        sTotalDevengados += decimal.Parse(drBD.GetValue(6).ToString());
                                    else if (!string.IsNullOrWhiteSpace(drBD.GetValue(0).ToString()) && drBD.GetValue(0).Equals("D"))
                                        sTotalDevengados -= decimal.Parse(drBD.GetValue(6).ToString());
                                    // Field 1 is parameter 3 padded to 13 characters. Field 2 is
                                    // the alias padded to 6.
                                    sbLinea.Append(Funcion.RPad(ResultadoParametro(3).ToString(), 13, ' ') + Separador);
                                    sbLinea.Append(Funcion.RPad(drBD.GetValue(2).ToString(), 6, ' ') + Separador);
                                    // Field 3, padded to 10: a D row with no tercero uses the
                                    // company NIT from column 9. Otherwise Decode gets the type,
                                    // "D", the third-party NIT followed by its DV, and a space.
                                    // For an F row turned into D in the query, the DV is 0, so a
                                    // lookup value of 800 becomes 8000.
                                    if (string.IsNullOrWhiteSpace(drBD.GetValue(1).ToString()) && String.Compare(drBD.GetValue(0).ToString(), "D", true) == 0)
                                        sbLinea.Append(Funcion.RPad(drBD.GetValue(9).ToString(), 10, ' ') + Separador);
                                    else
                                        sbLinea.Append(Funcion.RPad(Funcion.Decode(drBD.GetValue(0), "D", drBD.GetValue(4).ToString() + drBD.GetValue(3).ToString(), ' ').ToString(), 10, ' ') + Separador);
                                    // Field 4 is the summed value with its fraction dropped, for
                                    // example 1234.99 becomes "1234", padded to 12. The fraction
                                    // still counts in sTotalDevengados.
                                    sbLinea.Append(Funcion.RPad(Math.Truncate(decimal.Parse(drBD.GetValue(6).ToString())).ToString(), 12, ' ') + Separador);
                                    // Field 5 is a one-character sign column built by Decode from
                                    // the type, "D", "-" and a space.
                                    sbLinea.Append(Funcion.RPad(Funcion.Decode(drBD.GetValue(0), "D", "-", ' ').ToString(), 1, ' ') + Separador);
                                    if (drBD.GetValue(0).Equals("I"))
                                        sbLinea.Append(Funcion.RPad(Funcion.Decode(drBD.GetValue(0), "I", ResultadoParametro(4), ' ').ToString(), 10, ' ') + Separador);
                                    else if (drBD.GetValue(0).Equals("F"))
                                        sbLinea.Append(Funcion.RPad(Funcion.Decode(drBD.GetValue(0), "F", ResultadoParametro(4), ' ').ToString(), 10, ' ') + Separador);
                                    else
                                        sbLinea.Append(Funcion.RPad(Funcion.Decode(drBD.GetValue(0), "I", ResultadoParametro(4), ' ').ToString(), 10, ' ') + Separador);
                                    // Field 7 is the description padded to 50, with no trailing
                                    // tab.
                                    sbLinea.Append(Funcion.RPad(drBD.GetValue(8).ToString(), 50, ' '));
                                    // When special characters are enabled, the helper returns the
                                    // buffer to write, so the assignment is needed.
                                    if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    // The reader is handed to GenerarNodoGuia on the current row,
                                    // before the line is written.
                                    prcHerramientas.GenerarNodoGuia(drBD);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                                    // Holds while sNitEmpresa is still 0, so the first written row
                                    // sets it. Column 7 joins NIT and DV, so NIT 900 with DV 1
                                    // becomes 9001. A value that is not numeric throws into the
                                    // catch.
                                    if (string.Compare(sNitEmpresa.ToString(), "0") == 0)
                                        sNitEmpresa = Convert.ToDecimal(drBD.GetValue(7));
                                    // Set only once, on the first written row. It is the same
                                    // padded parameter 3 as field 1 of the detail lines.
                                    if (String.Compare(sCTXOT, string.Empty) == 0)
                                        sCTXOT = Funcion.RPad(ResultadoParametro(3).ToString(), 13, ' ');

                                }


                            }
                            // The closing balance line is written only when the net is not zero;
                            // if the written rows net to exactly zero, the file has detail lines
                            // only.
                            if (sTotalDevengados != 0m)
                            {
                                sbLinea.Clear();
                                // The closing line keeps seven tab-separated fields like the
                                // detail lines: prefix, NPAGO, company NIT plus DV, and truncated
                                // net (900.75 becomes "900").
                                sbLinea.Append(sCTXOT + Separador);
                                sbLinea.Append(Funcion.RPad("NPAGO", 6, ' ') + Separador);
                                sbLinea.Append(Funcion.RPad(sNitEmpresa.ToString(), 10, ' ') + Separador);
                                sbLinea.Append(Funcion.RPad(Math.Truncate(sTotalDevengados).ToString(), 12, ' ') + Separador);
                                // The sign field here is "-" padded to 11. The extra tab before
                                // the description leaves the sixth field empty.
                                sbLinea.Append(Funcion.RPad("-", 11, ' ') + Separador);
                                sbLinea.Append(Separador + Funcion.RPad("VALOR NETO A PAGAR FUNCIONARIOS", 50, ' '));
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }

                        // Order matters: the file is closed before it is inserted, and Terminado
                        // is set only after the insert succeeds. A failure in either step goes to
                        // the catch and marks Error.
                        bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        // Stored as a TXT file linked to the request, with the ArchivoBase flag
                        // given to Inicializar.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, lCodPeticion, "TXT", null);
                        bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether parsing parameters, querying, converting values or writing,
                // logs the exception and puts its full text on the request as Error.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open; the finally block also runs when
                // the exception came from the catch path.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }
        /// <summary>
        /// Must run before Ejecutar: it stores the XML parameters, request code and flags, creates
        /// a new PeticionBD in place of the constructor's, and marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            lCodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Loads sParamXML on every call, takes the first PeticionReporte element, then the
        /// zero-based iIndex-th Param under Params. An index beyond the list gives a null node and
        /// throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal lngCodParametro;
            object objValParam;
            string sTipoDato;
            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.LoadXml(sParamXML);
            XmlNode root = myXmlDocument.GetElementsByTagName("PeticionReporte")[0];
            XmlNode node = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod is parsed as decimal, so a non-numeric Cod throws even though only Valor is
            // returned.
            lngCodParametro = decimal.Parse(node.SelectSingleNode("Cod").InnerText);
            sTipoDato = node.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" returns Valor as a DateTime parsed exactly in yyyy/MM/dd format, and
            // any other type returns the raw text.
            if (sTipoDato == "F")
                objValParam = DateTime.ParseExact(node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else objValParam = node.SelectSingleNode("Valor").InnerText.ToString();
            return objValParam;
        }      
    }
}
