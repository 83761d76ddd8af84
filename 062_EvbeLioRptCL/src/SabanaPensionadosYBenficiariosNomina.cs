/*
 * Builds a semicolon-separated flat file for one payroll run and a cost-center prefix, listing the
 * pensioners or beneficiaries that have liquidation lines, with their representative, beneficiary
 * details, net amount and insolvency data. A caller first calls Inicializar with the request XML,
 * the request code and two flags, which stores them in fields and marks the request as in process.
 * Ejecutar then reads the first two XML parameters through ResultadoParametro and opens a
 * connection. It writes the header from ConstruirEncabezado, runs the query set up by
 * PrepararSentenciaPrincipal and writes one line per row through HerramientasReportes, with
 * EdadPensionado turning a birth date into an age. Once the file is closed and stored, the request
 * is marked finished; an exception instead marks it as Error with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
// using EvbeLio.CL.Properties; (no part declares this namespace)
// using EvbeLio.CL.Rpt_Sabanas; (no part declares this namespace)
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;
// using EVROLIN.HG.Proceso.ExportarExcel; (no part declares this namespace)

namespace EvbeLio.Rpt.CL
{
	/// <summary>
	/// An instance keeps one request's state in its fields (XML, request code, flags, connection),
	/// so Inicializar has to run on the same instance before Ejecutar.
	/// </summary>
	public class SabanaPensionadosYBenficiariosNomina : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Helper that owns the output file: Ejecutar starts the file with it, writes the header
        /// and every row through it, closes the file and stores it as the request's result.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Conexion a la BD
        /// </summary>
        System.Data.IDbConnection cnBD;
        /// <summary>
        /// BD de la peticion
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code set by Inicializar; every status change and the stored file are tied to it,
        /// and it keeps its default of 0 if Inicializar was never called.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Request XML set by Inicializar and parsed again on each ResultadoParametro call; while
        /// it still holds the empty initial value, LoadXml throws and Ejecutar ends in its catch
        /// block.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// One separator shared by the header and every data field keeps names and values aligned;
        /// each line, header included, ends with a trailing separator.
        /// </summary>
        string sSeparador = ";";
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the
        /// same choice governs how the file is started and how it is stored.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        public SabanaPensionadosYBenficiariosNomina(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            // Both helpers share the database engine held by the base class.
            prcHerramientas = new HerramientasReportes(this.Motor);
            // Inicializar replaces this instance with a new one built on the same engine.
            bdPeticion = new PeticionBD(this.Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar,
        /// which lets the report be started wherever a method taking one object is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            // All work, including error handling and status updates, happens in the parameterless
            // overload.
            Ejecutar();
        }

        /// <summary>
        /// Construye el encabezado del Archivo
        /// </summary>
        /// <returns>Cadena de la cabecera del Archivo</returns>
        private string ConstruirEncabezado()
        {
            // The header has 71 names that must stay in the same order as the 71 reader columns
            // (indexes 0 to 70) written in Ejecutar, because nothing else maps a name to its
            // value.
            string cadena = "";

            // The first 29 names describe the pensioner and match reader indexes 0 to 28.
            cadena = "NUEVO PENSIONADO" + sSeparador;
            cadena += "TIPO PENSIONADO" + sSeparador;
            cadena += "NUMVINCULACION" + sSeparador;
            cadena += "TIPO DOCUMENTO PENSIONADO" + sSeparador;
            cadena += "NUMDOCUMENTO PENSIONADO" + sSeparador;
            cadena += "NOMBRE DEL PENSIONADO" + sSeparador;
            cadena += "GENERO PENSIONADO" + sSeparador;
            cadena += "TELEFONO PENSIONADO" + sSeparador;
            cadena += "DIRECCIÓN  PENSIONADO" + sSeparador;
            cadena += "DEPARTAMENTO PENSIONADO" + sSeparador;
            cadena += "MUNICIPIO PENSIONADO" + sSeparador;
            cadena += "SECRETARIA DONDE SE PENSIONO" + sSeparador;
            cadena += "CORREO PENSIONADO" + sSeparador;
            cadena += "VINCULACION PENSIONADO" + sSeparador;
            cadena += "CODPRESTACION  PENSIONADO" + sSeparador;
            cadena += "PRESTACION PENSIONADO" + sSeparador;
            cadena += "TIPOTRAMITE PENSIONADO" + sSeparador;
            cadena += "No. RESOLUCION PENSIONADO" + sSeparador;
            cadena += "FECHA DE LA RESOLUCION  PENSIONADO" + sSeparador;
            cadena += "FECHA DE STATUS PENSIONADO" + sSeparador;
            cadena += "FECHA DE EFECTIVIDAD PENSIONADO" + sSeparador;
            cadena += "CODENTIDAD PENSIONADO" + sSeparador;
            cadena += "ENTIDAD PENSIONADO" + sSeparador;
            cadena += "FECHA FALLECIMIENTO PENSIONADO" + sSeparador;
            cadena += "FECHA RETIRO NOMINA PENSIONADO" + sSeparador;
            cadena += "MOTIVO RETIRO PENSIONADO" + sSeparador;
            cadena += "FECHA RETIRO PENSIONADO" + sSeparador;
            cadena += "VALOR MESADA PENSIONADO" + sSeparador;
            cadena += "ESTADO PRESTACION PENSIONADO" + sSeparador;

            // Seven representative names, matching indexes 29 to 35; the query fills the last two
            // only when the row has a representative document number.
            cadena += "TIPO DOCUMENTO REPRESENTANTE" + sSeparador;
            cadena += "NUMDOCUMENTO REPRESENTANTE" + sSeparador;
            cadena += "NOMBRERE PRESENTANTE" + sSeparador;
            cadena += "DEPARTAMENTO" + sSeparador;
            cadena += "FECHA FALLECIMIENTO REPRESENTANTE" + sSeparador;
            cadena += "VALOR MESADA" + sSeparador;
            cadena += "ESTADO PRESTACION " + sSeparador;

           
            // Beneficiary names start at index 36; for a row that belongs to the pensioner, the
            // query returns these as empty or NULL, so the fields are written empty.
            cadena += "TIPO DOCUMENTO BENEFICIARIO" + sSeparador;
            cadena += "NUMDOCUMENTOBENEFICIARIO" + sSeparador;
            cadena += "NOMBRE DEL BENEFICIARIO" + sSeparador;
            cadena += "EDAD BENEFICIARIO" + sSeparador;
            cadena += "GENERO BENEFICIARIO" + sSeparador;
            cadena += "FECHA DE NACIMIENTO DEL BENEFICIARIO" + sSeparador;
            cadena += "PARENTESCO  BENEFICIARIO" + sSeparador;
            cadena += "PORCENTAJE PARTICIPACION  BENEFICIARIO" + sSeparador;
            cadena += "TELEFONO BENEFICIARIO" + sSeparador;
            cadena += "DIRECCION BENEFICIARIO" + sSeparador;
            cadena += "DEPARTAMENTO BENEFICIARIO" + sSeparador;
            cadena += "MUNICIPIO BENEFICIARIO" + sSeparador;
            cadena += "CORREO  BENEFICIARIO" + sSeparador;
            
            // Benefit, resolution, date, withdrawal, pension and status names for the beneficiary,
            // matching indexes 49 to 63.
            cadena += "CODPRESTACION  BENEFICIARIO" + sSeparador;
            cadena += "PRESTACION BENEFICIARIO" + sSeparador;
            cadena += "TIPO TRAMITE  BENEFICIARIO" + sSeparador;
            cadena += "NUMERO RESOLUCION BENEFICIARIO" + sSeparador;
            cadena += "FECHA RESOLUCION BENEFICIARIO" + sSeparador;
            cadena += "FECHA STATUS BENEFICIARIO" + sSeparador;
            cadena += "FECHA EFECTIVIDAD BENEFICIARIO" + sSeparador;
            cadena += "CAUSA RETIRO BENEFICIARIO " + sSeparador;
            cadena += "FECHA RETIRO BENEFICIARIO" + sSeparador;
            cadena += "FECHA FALLECIMIENTO BENEFICIARIO" + sSeparador;
            cadena += "FECHA RETIRO NOMINA  BENEFICIARIO" + sSeparador;
            cadena += "MOTIVO RETIRO BENEFICIARIO" + sSeparador;
            cadena += "FECHA RETIRO BENEFICIARIO" + sSeparador;
            cadena += "VALOR DE LA MESADA BENEFICIARIO" + sSeparador;
            cadena += "ESTADO PRESTACION BENEFICIARIO" + sSeparador;
            // Payroll and insolvency names, indexes 64 to 70: schedule text, net amount, the
            // entity that asked for the suspension, and the insolvency filing numbers and dates.
            cadena += "CODCRONOGRAMAPAGO" + sSeparador;
            cadena += "VALOR NETO A PAGAR" + sSeparador;
            cadena += "ENTIDAD QUE SOLICITO LA SUSPENSION" + sSeparador;
            cadena += "No. RADICADO DE INICIO DE INSOLVENCIA" + sSeparador;
            cadena += "FECHA INICIO DE INSOLVENCIA" + sSeparador;
            cadena += "FECHA TERMINACION INSOLVENCIA" + sSeparador;
            cadena += "No. RADICADO TERMINACION DE INSOLVENCIA" + sSeparador;

            // Returned with its trailing separator; Ejecutar writes it as the first line of the
            // file.
            return cadena;

        }

        /// <summary>
        /// Contruye la sentencia SQL
        /// </summary>
        /// <param name="dcSel">Objeto command</param>
        /// <param name="codNomina">Codigo del Proceso</param>
        /// <param name="centroCosto">Centro de Costo Municipio</param>
        private void PrepararSentenciaPrincipal(IDbCommand dcSel, string codNomina, string centroCosto)
        {
            // The query has three levels. The innermost joins the liquidation lines of the payroll
            // and cost center to pension, employee, causante, representative and insolvency data,
            // grouping by all detail columns plus tipoconcepto, so a person gets up to two rows:
            // one carrying the 'I' sum with 0 for 'D', the other the reverse. The middle level
            // groups again without tipoconcepto and subtracts: 'I' lines totaling 1,200,000 and
            // 'D' lines totaling 200,000 give VALOR_NETO 1,000,000. The outer level picks the 71
            // report columns with DISTINCT.
            dcSel.CommandText = @" 
            select  DISTINCT
                  temp.nuevo_pensionado,
                  temp.tipo_pensionado, 
                  temp.NUMVINCULACION as numvinpensionado,        
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.TIPODOCUMENTO_C ELSE TEMP.TIPODOCUMETNO_P END AS TIPO_DOCUMENTO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NUMCAUSANTE ELSE TEMP.NUMDOCUMENTO END AS NUMDOCUMENTO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NOMBRECAUSANTE ELSE TEMP.NOMBRE1 END  AS  NOMBRE_DEL_PENSIONADO, 
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.sexo_causante ELSE  TEMP.sexo_pensionado END AS GENERO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.TELEFONO_CAUSAN ELSE TEMP.TELEFONO_PENSIONADO END AS TELEFONO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.DIRE_CAUSANTE ELSE TEMP.DIRE_PENSIONADO END AS  DIRECION_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.DEP_CAUSANTE else temp.DEP_PENSIONADO end as DEPARTAMENTO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.municipio_causante else temp.municipio_pensionado end as MUNICIPIO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.municipio_causante else temp.municipio_pensionado end as SECRETARIA_PENSIONO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CORREO_CAUSANTE ELSE TEMP.CORREO_PENSIONADO END AS CORREO_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.VIN_CAUSANTE ELSE TEMP.VIN_PENSIONADO END AS VINCULACION_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CODPRESTA_CAUSANTE ELSE TEMP.CODPRESTA_PENSIONADO END AS CODPRESTACION_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.PRESTACION_CAUSANTE ELSE TEMP.PRESTACION_PENSIONADO END AS PRESTACION_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.TTRAMITE_CAUSANTE ELSE TEMP.TTRAMITE_PENSIONADO END AS TIPOTRAMITE_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NUM_RESOLUCIONCAUSAN ELSE TEMP.NUM_RESOLUCIONPENSIONADO END AS NUM_RESOLUCION_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_RESOL_CAUSANTE ELSE TEMP.FECHA_RESOL_PENSIONADO END AS FECHA_RESOLUCION_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_STATUS_C ELSE  TEMP.FECHA_STATUS_P END AS  FECHA_STATUS_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHAEFECTIVIDAD_C ELSE  TEMP.FECHAEFECTIVIDAD_P END AS  FECHA_EFECTIVIDAD_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CODENTIDAD_C ELSE  TEMP.CODENTIDAD_P  END AS  CODENTIDAD_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CIUDAD_C ELSE  TEMP.CIUDAD_P END AS ENTIDAD_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.RETIROFECHA_C ELSE TEMP.RETIROFECHA_P END AS FECHA_FALLECIDO_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_RETIRO_NOMINA_C ELSE  TEMP.FECHA_RETIRO_NOMINA_P END AS FECHA_RETIRO_NOMINA_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CAUSARETIRO_C ELSE TEMP.CAUSARETIRO_P END AS MOTIVO_RETIRO_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.RETIROFECHA_C ELSE TEMP.RETIROFECHA_P END AS FECHA_RETIRO_P,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.basico_c else temp.basico_p end as valor_mesada_p,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.vinestado_c else temp.vinestado_p end as estado_prestacion_p,
                  TEMP.TPDOCREPRESENTANTE,
                  TEMP.NUMREPRESENTANTE, 
                  TEMP.NOMBRE_REPRESENTANTE,
                  TEMP.DEPARTAMENTOREPR,
                  TEMP.FECHAFALLEREPRESE,
                  CASE WHEN TEMP.NUMREPRESENTANTE IS NOT NULL THEN 
                       (CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.basico_c else temp.basico_p end)ELSE NULL END AS VALOR_MESADA_REPRES,
                       
                  CASE WHEN TEMP.NUMREPRESENTANTE IS NOT NULL THEN 
                       (CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.vinestado_c else temp.vinestado_p end) ELSE NULL END AS ESTADO_PRESTACION_REPRES,    
                  
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.tipodocumento ELSE '' END AS TIPO_DOC_BENEFICIARIO,     
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NUMDOCUMENTO ELSE  '' END AS NUM_BENEFICARIO, 
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NOMBRE1 ELSE  '' END AS NOMBRE_BENEFICARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.EDAD_P ELSE NULL END AS EDAD_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.sexo_pensionado ELSE NULL END AS SEXO_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.EDAD_P ELSE NULL END AS FECHA_NAC_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.PARENTESCO ELSE NULL END AS  PARENTESCO_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.PORCENTAJEPARTICIPACION ELSE NULL END AS PORCENTAJE_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.TELEFONO_PENSIONADO ELSE NULL END AS TELEFONO_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.DIRE_PENSIONADO ELSE NULL END AS DIRECCION_PENSIONADO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.DEP_PENSIONADO ELSE NULL END AS DEPARTAMENTO_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.municipio_pensionado ELSE NULL END AS MINICIPIO_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CORREO_PENSIONADO ELSE NULL END AS CORREO_BENEFICIARIO,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CODPRESTA_PENSIONADO ELSE NULL END AS CODPRESTACION_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.PRESTACION_PENSIONADO ELSE NULL END AS PRESTACION_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.TTRAMITE_PENSIONADO ELSE NULL END AS TIPOTRAMITE_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.NUM_RESOLUCIONPENSIONADO ELSE NULL END  AS NUM_RESOLUCION_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_RESOL_PENSIONADO ELSE NULL END AS FECHA_RESOLUCION_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_STATUS_P ELSE NULL END AS FECHA_STATUS_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHAEFECTIVIDAD_P ELSE NULL END AS FECHA_EFECTIVIDAD_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CAUSARETIRO_P ELSE NULL END AS CAUSA_RETIRO_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.RETIROFECHA_P ELSE NULL END AS FECHA_RETIRO_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.RETIROFECHA_P ELSE NULL END AS FECHA_FALLECIDO_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.FECHA_RETIRO_NOMINA_P ELSE NULL END AS FECHARETIRO_NOM_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.CAUSARETIRO_P ELSE NULL END AS MOTIVO_RETIRO_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN TEMP.RETIROFECHA_P ELSE NULL END AS FECHA_RETIRO_BENE1,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.basico_p ELSE NULL END AS VALOR_MESADA_BENE,
                  CASE WHEN  TEMP.NUMDOCUMENTO <> TEMP.NUMCAUSANTE THEN temp.vinestado_p ELSE NULL END AS ESTADO_PRE_BENE,
                  TEMP.CODCRONOGRAMATEXTO,  
                  temp.VALOR_NETO,
                  TEMP.TERCERO AS ENTIDAD_SOL_SUSPEN,
                  TEMP.ACTOADMINISTRATIVONUMERO,
                  TEMP.ACTOADMINISTRATIVOFECHA,
                  TEMP.FECHAFIN AS FECHA_TERMINA_SOLVENCIA,
                  TEMP.NUMERORADICADOTERMINACION AS NUM_RADICADO_SOLVEN
             from
             (  select 
                     NUEVO_PENSIONADO, tipo_pensionado, tipodocumento,NOMBRE1,  NOMBRECAUSANTE,  sexo_pensionado,   sexo_causante,   TELEFONO_PENSIONADO,  TELEFONO_CAUSAN,  
                     DIRE_PENSIONADO,  DIRE_CAUSANTE, DEP_PENSIONADO,  DEP_CAUSANTE,municipio_pensionado,  municipio_causante, CORREO_PENSIONADO, CORREO_CAUSANTE,
                     VIN_PENSIONADO,  VIN_CAUSANTE, CODPRESTA_PENSIONADO,  CODPRESTA_CAUSANTE,PRESTACION_PENSIONADO,PRESTACION_CAUSANTE,  TTRAMITE_PENSIONADO, TTRAMITE_CAUSANTE,
                     NUM_RESOLUCIONPENSIONADO,  NUM_RESOLUCIONCAUSAN, FECHA_RESOL_PENSIONADO, FECHA_RESOL_CAUSANTE, FECHA_STATUS_P,   FECHA_STATUS_C, FECHAEFECTIVIDAD_P ,  FECHAEFECTIVIDAD_C,
                     CODENTIDAD_P ,  CODENTIDAD_C, CIUDAD_P,CIUDAD_C,   RETIROFECHA_P,  RETIROFECHA_C,  FECHA_RETIRO_NOMINA_P,  FECHA_RETIRO_NOMINA_C, CAUSARETIRO_P ,    CAUSARETIRO_C,
                     basico_p, basico_c,  vinestado_p,vinestado_c,  NUMVINCULACION, TIPODOCUMETNO_P , TIPODOCUMENTO_C ,NUMDOCUMENTO,  NUMCAUSANTE ,   APELLIDOCAUSANTE,
                     TPDOCREPRESENTANTE,    NUMREPRESENTANTE,   NOMBRE_REPRESENTANTE,  DEPARTAMENTOREPR , FECHAFALLEREPRESE ,  EDAD_P, EDAD_C, PARENTESCO, PORCENTAJEPARTICIPACION,
                     CODCRONOGRAMATEXTO, TERCERO , ACTOADMINISTRATIVONUMERO , ACTOADMINISTRATIVOFECHA ,FECHAFIN,NUMERORADICADOTERMINACION,
                     sum( VALORNETO_I), 
                     sum( VALORNETO_D),
                    ( sum( VALORNETO_I) - sum( VALORNETO_D)) as VALOR_NETO

              from 
            (
               select 
                     CASE WHEN PP.CODESTADOPENSIONADO = 1 OR PP.CODESTADOPENSIONADO IS NULL THEN 'S' ELSE 'N' END AS NUEVO_PENSIONADO,   
                     vic.vinculacioncategoria as tipo_pensionado, tdpen.tipodocumento,
                     CONCAT ( CASE WHEN EP.NOMBRE2 IS NOT NULL THEN CONCAT(EP.NOMBRE1, CONCAT(' ',EP.NOMBRE2) ) ELSE EP.NOMBRE1 END , 
                       CONCAT ( ' ',
                            CASE WHEN EP.APELLIDO2 IS NOT NULL THEN CONCAT(EP.APELLIDO1,CONCAT(' ',EP.APELLIDO2)) ELSE EP.APELLIDO1 END ) ) as NOMBRE1,
                      CONCAT ( CASE WHEN EPC.NOMBRE2 IS NOT NULL THEN CONCAT(EPC.NOMBRE1, CONCAT(' ',EPC.NOMBRE2) ) ELSE EPC.NOMBRE1 END , 
                      CONCAT ( ' ',
                           CASE WHEN EPC.APELLIDO2 IS NOT NULL THEN CONCAT(EPC.APELLIDO1,CONCAT(' ',EPC.APELLIDO2)) ELSE EPC.APELLIDO1 END ) ) as NOMBRECAUSANTE,
                     sx.sexo as sexo_pensionado, sxca.sexo  as  sexo_causante,  EP.TELEFONO AS TELEFONO_PENSIONADO, EPC.TELEFONO AS TELEFONO_CAUSAN,  
                     EP.DIRECCION AS DIRE_PENSIONADO, EPC.DIRECCION AS  DIRE_CAUSANTE,dep.departamento AS DEP_PENSIONADO, depc.departamento as DEP_CAUSANTE,
                     CCT.centrocosto as municipio_pensionado, CCTC.centrocosto as municipio_causante,EP.EMAIL AS CORREO_PENSIONADO, EPC.EMAIL AS CORREO_CAUSANTE,
                     VIDCT.VINCULACIONTIPO AS VIN_PENSIONADO, VIDCT2.VINCULACIONTIPO as VIN_CAUSANTE,PSP.CODPRESTACION AS CODPRESTA_PENSIONADO, PSP1.CODPRESTACION AS CODPRESTA_CAUSANTE,
                     tpr.tipoprestacion as PRESTACION_PENSIONADO,tpr1.tipoprestacion AS PRESTACION_CAUSANTE, TPTR.TIPOTRAMITE AS TTRAMITE_PENSIONADO,TPTR1.TIPOTRAMITE AS TTRAMITE_CAUSANTE,
                     PP.NUMACTOADMINISTRATIVO AS NUM_RESOLUCIONPENSIONADO, PP1.NUMACTOADMINISTRATIVO AS NUM_RESOLUCIONCAUSAN,PP.FECHAACTOADMINISTRATIVO AS FECHA_RESOL_PENSIONADO,PP1.FECHAACTOADMINISTRATIVO AS FECHA_RESOL_CAUSANTE, 
                     PSP.FECHASTATUS AS FECHA_STATUS_P, PSP1.FECHASTATUS AS  FECHA_STATUS_C,PSP.FECHAEFECTIVA AS FECHAEFECTIVIDAD_P , PSP1.FECHAEFECTIVA AS FECHAEFECTIVIDAD_C,
                     LIB.CODCENTROCOSTO AS CODENTIDAD_P , vidt.CODCENTROCOSTO AS CODENTIDAD_C,ENT.CIUDAD AS CIUDAD_P,entc.CIUDAD AS CIUDAD_C,
                     vi.RETIROFECHA AS RETIROFECHA_P, vi1.RETIROFECHA AS RETIROFECHA_C, VI.RETIROFECHALIQ AS FECHA_RETIRO_NOMINA_P, VI1.RETIROFECHALIQ AS FECHA_RETIRO_NOMINA_C,
                     CAR.CAUSARETIRO AS CAUSARETIRO_P ,   CAR1.CAUSARETIRO AS CAUSARETIRO_C,VIDC.basico as basico_p, vidt2.basico as basico_c, vies.vinculacionestado as vinestado_p,vies1.vinculacionestado as vinestado_c,    
                     LIB.NUMVINCULACION, TDPEN.TIPODOCUMENTO AS TIPODOCUMETNO_P , TDPENC.TIPODOCUMENTO AS TIPODOCUMENTO_C ,EP.NUMDOCUMENTO,  EPC.NUMDOCUMENTO AS NUMCAUSANTE ,  EPC.APELLIDO1 AS APELLIDOCAUSANTE,
                     TDPRP.TIPODOCUMENTO     AS TPDOCREPRESENTANTE,  PSR.NUMERODOCUMENTO AS NUMREPRESENTANTE,    
                     CONCAT ( CASE WHEN PSR.NOMBRE2 IS NOT NULL THEN CONCAT(PSR.NOMBRE1, CONCAT(' ',PSR.NOMBRE2) ) ELSE PSR.NOMBRE1 END , 
                         CONCAT ( ' ',
                                CASE WHEN PSR.APELLIDO2 IS NOT NULL THEN CONCAT(PSR.APELLIDO1,CONCAT(' ',PSR.APELLIDO2)) ELSE PSR.APELLIDO1 END ) ) as NOMBRE_REPRESENTANTE,
                     EMDEPR.DEPARTAMENTO AS DEPARTAMENTOREPR , PSR.FECHAFALLECIMIENTO  AS FECHAFALLEREPRESE ,
                     EP.FECHANACIMIENTO AS EDAD_P, EPC.FECHANACIMIENTO AS EDAD_C, PARET.PARENTESCO, PP.PORCENTAJEPARTICIPACION, LQB.CODCRONOGRAMATEXTO,  
                    TERC.TERCERO , NOVP.ACTOADMINISTRATIVONUMERO , NOVP.ACTOADMINISTRATIVOFECHA ,NOVP.FECHAFIN,NOVP.NUMERORADICADOTERMINACION ,
                    (CASE WHEN LIB.tipoconcepto = 'I' THEN sum(LIB.VALOR) else 0 END  ) AS VALORNETO_I,
                    (CASE WHEN LIB.tipoconcepto = 'D' THEN sum(LIB.VALOR) ELSE 0 END) AS VALORNETO_D
              from    LIQUIDACION_TCL LIB 
              left join  NOVPERIODICA_TCL NOVP on  LIB.NUMVINCULACION =  NOVP.NUMVINCULACION and  NOVP.codconcepto = 'INSO'   
              inner join PENSIONADO_TPP PP ON  LIB.NUMVINCULACION = PP.NUMVINCULACION
              INNER JOIN PENSION_TPP PSP ON PP.CODPENSION = PSP.CODPENSION
              LEFT JOIN  TIPOTRAMITE_TPE  TPTR ON PSP.CODTIPOTRAMITE = TPTR.CODTIPOTRAMITE
              inner join EMPLEADO_TPP EP ON  PP.CODEMPLEADO = EP.CODEMPLEADO
              inner join VINCULACION_TPP  vi on LIB.NUMVINCULACION = vi.NUMVINCULACION 
              inner join VINCULACIONCATEGORIA_TPP vic on vi.codvinculacioncategoria = vic.codvinculacioncategoria
              left  join VINCULACIONESTADO_TPP vies on vi.CODVINCULACIONESTADO = vies.CODVINCULACIONESTADO
              LEFT  JOIN PARENTESCO_TPP PARET ON PP.CODPARENTESCO =  PARET.CODPARENTESCO
              left  join EMPLEADO_TPP EPC ON PP.CODCAUSANTE =  EPC.CODEMPLEADO
              left  join PENSIONADOREPRESENTANTE_TPP PSR ON  LIB.NUMVINCULACION =  PSR.NUMVINCULACION
              LEFT  JOIN LIQUIDACIONBASEPROCESO_TCL LQB ON LIB.NUMVINCULACION = LQB.NUMVINCULACION and  LIB.CODNOMINA = LQB.CODNOMINA 
              LEFT  JOIN VINCULACIONDET_TPP VIDC ON LIB.NUMVINCULACION = VIDC.NUMVINCULACION and  VIDC.tiporeg = 2
              LEFT  JOIN  VINCULACIONTIPO_TPP VIDCT ON  VIDC.CODVINCULACIONTIPO = VIDCT.CODVINCULACIONTIPO
              left  join  TIPOPRESTACION_TPP tpr on  PP.codpensiontipo = tpr.codtipoprestacion 
              LEFT JOIN CAUSARETIRO_TPP CAR ON vi.CODCAUSARETIRO = car.CODCAUSARETIRO
              inner join TIPODOCUMENTO_TPP TDPEN ON  TDPEN.CODTIPODOCUMENTO = EP.CODTIPODOCUMENTO 
              inner join TIPODOCUMENTO_TPP TDPENC ON EPC.CODTIPODOCUMENTO =  TDPENC.CODTIPODOCUMENTO
              left  join TIPODOCUMENTO_TPP TDPRP ON PSR.CODTIPODOCUMENTO =  TDPRP.CODTIPODOCUMENTO
              LEFT  JOIN DEPARTAMENTO_TH EMDEPR ON EMDEPR.CODDEPARTAMENTO  =  PSR.CODDEPARTAMENTOCUENTA
              LEFT JOIN TERCEROS_TCL TERC ON NOVP.CODJUZGADO = TERC.CODTERCERO
              INNER JOIN SEXO_TPP  SX ON EP.SEXO = SX.CODSEXO  
              left join  sexo_tpp sxca on epc.sexo = sxca.codsexo
              LEFT JOIN CENTROCOSTO_TPP CCT ON LIB.CODCENTROCOSTO = CCT.CODCENTROCOSTO  
              LEFT JOIN CIUDAD_TH ENT ON CCT.CODCIUDAD = ENT.CODCIUDAD
              LEFT JOIN DEPARTAMENTO_TH DEP ON ENT.CODDEPARTAMENTO = DEP.CODDEPARTAMENTO 
              left join (
              select  codempleado, codcausante,  max(numvinculacion) as numvinculacion
              from PENSIONADO_TPP  
              group by codempleado, codcausante
              ) ps1 on PP.CODCAUSANTE  = ps1.codempleado
              left join( 
                  select codcentrocosto , codempleado , numvinculacion, MAX(VINCULACIONDET) as VINCULACIONDET 
                   from VINCULACIONDET_TPP vidt 
                   group by codcentrocosto , codempleado , numvinculacion 
              )vidt on   PP.CODCAUSANTE = vidt.CODEMPLEADO and ps1.numvinculacion =  vidt.numvinculacion
              left join CENTROCOSTO_TPP CCTC ON vidt.CODCENTROCOSTO = CCTC.CODCENTROCOSTO
              left join CIUDAD_TH entc on CCTC.CODCIUDAD = entc.CODCIUDAD
              left join DEPARTAMENTO_TH depc on entc.CODDEPARTAMENTO =  depc.CODDEPARTAMENTO   
              LEFT JOIN(
                   SELECT DISTINCT CODEMPLEADO,VINCULACIONDET,NUMVINCULACION,  CODVINCULACIONTIPO, CODNIVELCONTRATACION, BASICO
                   FROM VINCULACIONDET_TPP   
              ) vidt2 on vidt.CODEMPLEADO = vidt2.CODEMPLEADO and vidt.VINCULACIONDET = vidt2.VINCULACIONDET  and  vidt.NUMVINCULACION =  vidt2.NUMVINCULACION
              LEFT  JOIN  VINCULACIONTIPO_TPP VIDCT2 ON  vidt2.CODVINCULACIONTIPO = VIDCT2.CODVINCULACIONTIPO
              LEFT JOIN  PENSIONADO_TPP PP1 ON  vidt2.NUMVINCULACION = PP1.NUMVINCULACION
              LEFT JOIN  PENSION_TPP PSP1 ON PP1.CODPENSION = PSP1.CODPENSION
              left  join  TIPOPRESTACION_TPP tpr1 on  PP1.codpensiontipo = tpr1.codtipoprestacion         
              LEFT JOIN  TIPOTRAMITE_TPE  TPTR1 ON PSP1.CODTIPOTRAMITE = TPTR1.CODTIPOTRAMITE
              LEFT join VINCULACION_TPP  vi1 on vidt2.NUMVINCULACION = vi1.NUMVINCULACION 
              LEFT JOIN CAUSARETIRO_TPP CAR1 ON vi1.CODCAUSARETIRO = car1.CODCAUSARETIRO
              left join VINCULACIONESTADO_TPP vies1 on vi1.CODVINCULACIONESTADO = vies1.CODVINCULACIONESTADO
              where LIB.tipoconcepto IN ( 'I','D' )  and   LIB.CODNOMINA =" + Motor.CrearParam(dcSel, "CodNomina") + @" and  LIB.CODCENTROCOSTO  LIKE   " + Motor.CrearParam(dcSel, "CentroCosto") + @"    group by   PP.CODESTADOPENSIONADO, vic.vinculacioncategoria, tdpen.tipodocumento,  EP.NOMBRE1, EP.NOMBRE2, EP.APELLIDO1, EP.APELLIDO2,    EPC.NOMBRE1, EPC.NOMBRE2, EPC.APELLIDO1, EPC.APELLIDO2,  sx.sexo, sxca.sexo, EP.TELEFONO, EPC.TELEFONO,     EP.DIRECCION, EPC.DIRECCION, dep.departamento, depc.departamento,     CCT.centrocosto, CCTC.centrocosto, EP.EMAIL, EPC.EMAIL,  VIDCT.VINCULACIONTIPO , VIDCT2.VINCULACIONTIPO , PSP.CODPRESTACION, PSP1.CODPRESTACION , tpr.tipoprestacion ,tpr1.tipoprestacion , TPTR.TIPOTRAMITE,TPTR1.TIPOTRAMITE ,   PP.NUMACTOADMINISTRATIVO , PP1.NUMACTOADMINISTRATIVO ,  PP.FECHAACTOADMINISTRATIVO,PP1.FECHAACTOADMINISTRATIVO , PSP.FECHASTATUS, PSP1.FECHASTATUS , PSP.FECHAEFECTIVA  , PSP1.FECHAEFECTIVA ,  LIB.CODCENTROCOSTO , vidt.CODCENTROCOSTO ,   ENT.CIUDAD ,entc.CIUDAD ,  vi.RETIROFECHA , vi1.RETIROFECHA , VI.RETIROFECHALIQ , VI1.RETIROFECHALIQ ,    CAR.CAUSARETIRO  ,   CAR1.CAUSARETIRO ,   VIDC.basico , vidt2.basico ,    vies.vinculacionestado ,vies1.vinculacionestado ,   LIB.NUMVINCULACION, TDPEN.TIPODOCUMENTO  , TDPENC.TIPODOCUMENTO  ,EP.NUMDOCUMENTO,  EPC.NUMDOCUMENTO  ,  EPC.APELLIDO1 ,  TDPRP.TIPODOCUMENTO  ,    PSR.NUMERODOCUMENTO ,    PSR.NOMBRE2,PSR.NOMBRE1,PSR.APELLIDO2,PSR.APELLIDO1,  EMDEPR.DEPARTAMENTO  , PSR.FECHAFALLECIMIENTO ,  EP.FECHANACIMIENTO , EPC.FECHANACIMIENTO , PARET.PARENTESCO, PP.PORCENTAJEPARTICIPACION,  LQB.CODCRONOGRAMATEXTO,  TERC.TERCERO , NOVP.ACTOADMINISTRATIVONUMERO , NOVP.ACTOADMINISTRATIVOFECHA ,NOVP.FECHAFIN,NOVP.NUMERORADICADOTERMINACION , LIB.tipoconcepto) temp group by   NUEVO_PENSIONADO, tipo_pensionado, tipodocumento, NOMBRE1,NOMBRECAUSANTE, sexo_pensionado,   sexo_causante,   TELEFONO_PENSIONADO,  TELEFONO_CAUSAN, DIRE_PENSIONADO,  DIRE_CAUSANTE, DEP_PENSIONADO,  DEP_CAUSANTE,  municipio_pensionado,  municipio_causante, CORREO_PENSIONADO, CORREO_CAUSANTE,VIN_PENSIONADO,  VIN_CAUSANTE,CODPRESTA_PENSIONADO,  CODPRESTA_CAUSANTE,PRESTACION_PENSIONADO,PRESTACION_CAUSANTE,   TTRAMITE_PENSIONADO, TTRAMITE_CAUSANTE,NUM_RESOLUCIONPENSIONADO,  NUM_RESOLUCIONCAUSAN,FECHA_RESOL_PENSIONADO, FECHA_RESOL_CAUSANTE, FECHA_STATUS_P,   FECHA_STATUS_C, FECHAEFECTIVIDAD_P ,  FECHAEFECTIVIDAD_C,   CODENTIDAD_P ,  CODENTIDAD_C, CIUDAD_P,CIUDAD_C,RETIROFECHA_P,  RETIROFECHA_C,  FECHA_RETIRO_NOMINA_P,  FECHA_RETIRO_NOMINA_C,  CAUSARETIRO_P , CAUSARETIRO_C,  basico_p, basico_c,  vinestado_p,vinestado_c, NUMVINCULACION, TIPODOCUMETNO_P , TIPODOCUMENTO_C ,NUMDOCUMENTO,  NUMCAUSANTE ,   APELLIDOCAUSANTE,  TPDOCREPRESENTANTE,    NUMREPRESENTANTE,   NOMBRE_REPRESENTANTE,  DEPARTAMENTOREPR , FECHAFALLEREPRESE ,  EDAD_P, EDAD_C, PARENTESCO, PORCENTAJEPARTICIPACION, CODCRONOGRAMATEXTO, TERCERO , ACTOADMINISTRATIVONUMERO , ACTOADMINISTRATIVOFECHA ,FECHAFIN,NUMERORADICADOTERMINACION ) temp";
            // CrearParam placed the parameter names in the text while it was built; their values
            // are bound here afterwards, with the payroll code passed as the text read from the
            // request XML.
            Motor.ValorParam(dcSel, "CodNomina", codNomina);
            // Appending % turns the cost-center filter into a prefix match: "05" becomes "05%" and
            // matches "05001" or "05999", while an empty value becomes "%" and matches any
            // non-null code.
            Motor.ValorParam(dcSel, "CentroCosto", centroCosto + "%");
        }

        /// <summary>
        /// Runs the whole report; it needs sParamXML and CodPeticion from an earlier Inicializar
        /// call on this instance.
        /// </summary>
        public void Ejecutar()
        {
            // Process and file names are both handed to inicializarGeneracionArchivo, which
            // receives them before anything is written.
            var nombreProceso = "SabanaPensionadosBeneficiariosNomina";
            var nombreArchivo = "SabanaPensionadosBeneficiariosNomina";
            // Every step from reading parameters to the final status sits inside this try, so a
            // failure anywhere, including malformed XML or a missing parameter, becomes an Error
            // status instead of an exception reaching the caller.
            try
            {


                // Parameter positions in the request XML are fixed: position 0 is the cost-center
                // prefix and position 1 the payroll code. A parameter of type F would come back as
                // a DateTime and be turned into text in the current culture's format.
                var centroCosto = ResultadoParametro(0).ToString();
                var codNomina = ResultadoParametro(1).ToString();

                // The using statement assigns the shared field, so the finally block below sees
                // the same connection.
                using (cnBD = this.Motor.CrearConnection())
                {
                    // The connection is opened before the file is started, so a connection failure
                    // leaves no file begun.
                    cnBD.Open();


                    //Escritura Archivo y Generacion Variables
                    prcHerramientas.inicializarGeneracionArchivo(nombreProceso, nombreArchivo, bArchivoBase);
                    // One builder serves the header and then each row, being cleared between
                    // lines.
                    StringBuilder sb = new StringBuilder();

                    //Construye y escribe el encabezado del Archivo
                    string encabezado;
                    // Built with the current sSeparador, the same one used for every data field.
                    encabezado = ConstruirEncabezado();

                    sb.Append(encabezado);
                    //Reemplaza caracteres especiales
                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                    // The header is written before the query runs, so when no liquidation lines
                    // match, the file holds only the header line.
                    prcHerramientas.EscribirLinea(sb, true, false);
                    //Prepara la sentencia SQL
                    using (IDbCommand dcSel = this.Motor.CrearCommand(cnBD))
                    {
                        // Sets both the command text and the two parameter values on this command
                        // before it executes.
                        PrepararSentenciaPrincipal(dcSel, codNomina, centroCosto);

                        // Columns are read by position, so changing the order of the select list
                        // in PrepararSentenciaPrincipal shifts every field in the file relative to
                        // its header.
                        using (IDataReader dr = dcSel.ExecuteReader())
                        {
                            // Where a row's NUMDOCUMENTO differs from NUMCAUSANTE, the row is for
                            // a beneficiary: the pensioner columns carry the causante's data and
                            // the beneficiary columns the person's own; otherwise the person is
                            // the pensioner and the beneficiary columns are blank. Every value is
                            // written with ToString, so a NULL becomes an empty field. Index 39
                            // goes through EdadPensionado to become an age, while index 41 holds
                            // the same birth date written as is.
                            while (dr.Read())
                            {
                                // sb may have been reassigned by ReemplazarCaracteresEspeciales on
                                // the previous line, so clearing works on whichever builder that
                                // call returned.
                                sb.Clear();

                                //#1 nuevo pensionadoss
                                sb.Append(dr.GetValue(0).ToString() + sSeparador);
                                //#2 tipo pensionadoss
                                sb.Append(dr.GetValue(1).ToString() + sSeparador);
                                //#3 numVinculacion
                                sb.Append(dr.GetValue(2).ToString() + sSeparador);
                                //#4 Tipo Doc Pensionado
                                sb.Append(dr.GetValue(3).ToString() + sSeparador);
                                //#5 Num Doc Pensionado
                                sb.Append(dr.GetValue(4).ToString() + sSeparador);
                                //#6 Nombre Pensionado
                                sb.Append(dr.GetValue(5).ToString() + sSeparador);
                                //#7 Sexo Pensionado
                                sb.Append(dr.GetValue(6).ToString() + sSeparador);
                                //#8 Telefono Pensionado
                                sb.Append(dr.GetValue(7).ToString() + sSeparador);
                                //#9 Direccion Pensionado
                                sb.Append(dr.GetValue(8).ToString() + sSeparador);
                                //#10 Departamento Pensionado
                                sb.Append(dr.GetValue(9).ToString() + sSeparador);
                                //#11 Municipio Pensionado
                                sb.Append(dr.GetValue(10).ToString() + sSeparador);
                                //#12 Secretaria donde se pensiono
                                sb.Append(dr.GetValue(11).ToString() + sSeparador);
                                //#13 Correo Pensionado
                                sb.Append(dr.GetValue(12).ToString() + sSeparador);
                                //#14 Vinculacion Pesionado
                                sb.Append(dr.GetValue(13).ToString() + sSeparador);
                                //#15 codigo Prestacion Pensionado
                                sb.Append(dr.GetValue(14).ToString() + sSeparador);
                                //#16 Presatcion Pensionado
                                sb.Append(dr.GetValue(15).ToString() + sSeparador);
                                //#17 tipo tramite Pensionado
                                sb.Append(dr.GetValue(16).ToString() + sSeparador);
                                //#18 Numero de Resolucion Pensionado
                                sb.Append(dr.GetValue(17).ToString() + sSeparador);
                                //#19 fecha de la Resolucion Pensionado
                                sb.Append(dr.GetValue(18).ToString() + sSeparador);
                                //#20 fecha de status Pensionado
                                sb.Append(dr.GetValue(19).ToString() + sSeparador);
                                //#21 fecha Efectividad Pensionado
                                sb.Append(dr.GetValue(20).ToString() + sSeparador);
                                //#22 codEntidad  Pensionado
                                sb.Append(dr.GetValue(21).ToString() + sSeparador);
                                //#23 Entidad Pensionado
                                sb.Append(dr.GetValue(22).ToString() + sSeparador);
                                //#24 fechaFallecimiento  Pensionado
                                sb.Append(dr.GetValue(23).ToString() + sSeparador);
                                //#25 fecha Retiro Nomina Pensionado
                                sb.Append(dr.GetValue(24).ToString() + sSeparador);
                                //#26 Motivo Retiro Pensionado
                                sb.Append(dr.GetValue(25).ToString() + sSeparador);
                                //#27 fecha Retiro Pensionado
                                sb.Append(dr.GetValue(26).ToString() + sSeparador);
                                //#28 Valor Mesada Pensionado
                                sb.Append(dr.GetValue(27).ToString() + sSeparador);
                                //#29 Estado de la Presatcion  Pensionado
                                sb.Append(dr.GetValue(28).ToString() + sSeparador);

                                //#30 Tipo Doc Representante
                                sb.Append(dr.GetValue(29).ToString() + sSeparador);
                                //#31 Num Doc Representante
                                sb.Append(dr.GetValue(30).ToString() + sSeparador);
                                //#32 Nombre Representante
                                sb.Append(dr.GetValue(31).ToString() + sSeparador);
                                //#33 Departamento Representante
                                sb.Append(dr.GetValue(32).ToString() + sSeparador);
                                //#34 Fecha Fallecimiento Representante
                                sb.Append(dr.GetValue(33).ToString() + sSeparador);
                                //#35 Valor Mesada Representante
                                sb.Append(dr.GetValue(34).ToString() + sSeparador);
                                //#64 Estado De la Prestacion Representante
                                sb.Append(dr.GetValue(35).ToString() + sSeparador);

                                //#36 tipo Doc beneficiario
                                sb.Append(dr.GetValue(36).ToString() + sSeparador);
                                //#37 Num Doc Beneficiario
                                sb.Append(dr.GetValue(37).ToString() + sSeparador);
                                //#38 Nombre Beneficiario
                                sb.Append(dr.GetValue(38).ToString() + sSeparador);
                                //#39 Edad Beneficiario
                                sb.Append(EdadPensionado(dr.GetValue(39).ToString()) + sSeparador);
                                //#40 Genero Beneficiario
                                sb.Append(dr.GetValue(40).ToString() + sSeparador);
                                //#41 Fehca de nacimiento Beneficiario
                                sb.Append(dr.GetValue(41).ToString() + sSeparador);
                                //#42 Parentezco Beneficiario
                                sb.Append(dr.GetValue(42).ToString() + sSeparador);
                                //#43 Porcentaje Participacion Beneficiario
                                sb.Append(dr.GetValue(43).ToString() + sSeparador);
                                //#44 Telefono Beneficiario
                                sb.Append(dr.GetValue(44).ToString() + sSeparador);
                                //#45 Direccion Pensionado
                                sb.Append(dr.GetValue(45).ToString() + sSeparador);
                                //#46 Departamento Beneficiario
                                sb.Append(dr.GetValue(46).ToString() + sSeparador);
                                //#47 Minicipio Beneficiario
                                sb.Append(dr.GetValue(47).ToString() + sSeparador);
                                //#48 Correo Beneficiario
                                sb.Append(dr.GetValue(48).ToString() + sSeparador);
                                //#49 codigo Prestacion Beneficiario
                                sb.Append(dr.GetValue(49).ToString() + sSeparador);
                                //#50 Prestacion Beneficiario
                                sb.Append(dr.GetValue(50).ToString() + sSeparador);
                                //#51 Tipo Tramite Beneficiario
                                sb.Append(dr.GetValue(51).ToString() + sSeparador);
                                //#52 Numero de resolucion  Beneficiario
                                sb.Append(dr.GetValue(52).ToString() + sSeparador);
                                //#53 Fecha Resolucion Beneficiario
                                sb.Append(dr.GetValue(53).ToString() + sSeparador);
                                //#54 Fecha Status Beneficiario
                                sb.Append(dr.GetValue(54).ToString() + sSeparador);
                                //#55 Fecha Efectividad Beneficiario
                                sb.Append(dr.GetValue(55).ToString() + sSeparador);
                                //#56 Causa retiro Beneficiario
                                sb.Append(dr.GetValue(56).ToString() + sSeparador);
                                //#57 Fecha retiro Beneficiario
                                sb.Append(dr.GetValue(57).ToString() + sSeparador);
                                //#58 Fecha de fallcimiento Beneficiario
                                sb.Append(dr.GetValue(58).ToString() + sSeparador);
                                //#59 Fecha retiro nomonal Beneficiario
                                sb.Append(dr.GetValue(59).ToString() + sSeparador);
                                //#60 Motivo de retiro Beneficiario
                                sb.Append(dr.GetValue(60).ToString() + sSeparador);
                                //#61 Fecha Retiro Beneficiario
                                sb.Append(dr.GetValue(61).ToString() + sSeparador);
                                //#62 Valos mesada Beneficiario
                                sb.Append(dr.GetValue(62).ToString() + sSeparador);
                                //#63 Estado de la prestacion Beneficiario
                                sb.Append(dr.GetValue(63).ToString() + sSeparador);
                                //#64 CodCronogramathexto
                                sb.Append(dr.GetValue(64).ToString() + sSeparador);
                                //#65 Valor neto a pagar
                                sb.Append(dr.GetValue(65).ToString() + sSeparador);
                                //#66 Entidad que solicito la suspension
                                sb.Append(dr.GetValue(66).ToString() + sSeparador);
                                //#67 Radicado de inicio de insolvencia
                                sb.Append(dr.GetValue(67).ToString() + sSeparador);
                                //#68 Fecha de inicio de insolvencia
                                sb.Append(dr.GetValue(68).ToString() + sSeparador);
                                //#69 Fecha terminacion Insolvencia
                                sb.Append(dr.GetValue(69).ToString() + sSeparador);
                                //#70 Radicado de terminacion de Insolvencia
                                sb.Append(dr.GetValue(70).ToString() + sSeparador);
                                


                                //Reemplaza caracteres especiales

                                if(bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                //Escribe el Registro
                                prcHerramientas.EscribirLinea(sb, true, false);
                                
                            }
                        }

                        //termina la Escritura
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        // The file is closed before InsertarArchivoPlano reads it for storage
                        // under the request code with the txt extension; the Terminado status is
                        // set only after both calls return.
                        prcHerramientas.TerminarGeneracionArchivo();
                        //Inserta el Archivo
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");
                        // Gets the same bArchivoBase flag that was used to start the file.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");


                        //Marca la peticion como Terminada
                        bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");


                    }
                }


            }

            catch (Exception ex)
            {
                // The exception is logged, then its full text is stored on the request; nothing is
                // rethrown, so a caller of Ejecutar sees no error and must check the request
                // status.
                UtilHG.EventoCatch(ex);
                //Marca la peticion con Error
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The field still refers to the last connection used; it is closed here only if it
                // is not null and still reports Open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Inicializar
        /// </summary>
        /// <param name="ParamXML">Cadena XML con los parametros del reporte</param>
        /// <param name="pCodPeticion">Codigo de la Peticion del reporte</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // The XML is only stored here; it is not parsed until Ejecutar calls
            // ResultadoParametro, so an XML error shows up as an Error status during Ejecutar.
            sParamXML = ParamXML;
            // Every later status change and the stored file use this code.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            // The special-character flag is copied into the field that Ejecutar reads for the
            // header and each row.
            bCterEspeciales = CterEspeciales;
            // The file flag is copied into the field used when the file is started and when it is
            // stored.
            bArchivoBase = ArchivoBase;

            // A new PeticionBD on the same engine replaces the one from the constructor, and the
            // Proceso status "Iniciando..." is recorded at once, before any parameter is read.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Devuelve el Valor de los Paramentros
        /// </summary>
        /// <param name="iIndex">Indice del Parametro</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal Cod;
            object Resultado;
            string sTipoD;

            // The XML is parsed anew on every call; Ejecutar calls this twice, once per parameter.
            XmlDocument xm = new XmlDocument();
            xm.LoadXml(sParamXML);
            // Expects a structure of PeticionReporte, then Params, then Param elements, each with
            // Cod, TipoDato and Valor children; only the first PeticionReporte element is used.
            XmlNode xn = xm.GetElementsByTagName("PeticionReporte")[0];
            // Param nodes are indexed from 0 in document order; past the last one, the node list
            // yields null and the next line throws NullReferenceException, which ends in
            // Ejecutar's catch.
            XmlNode nodeParam = xn.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod has to parse as a decimal, or a FormatException is thrown before the value is
            // read.
            Cod = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            // The type code decides below whether Valor is returned as a date or as text.
            sTipoD = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F is read with the exact pattern yyyy/MM/dd, for example "2024/03/15"; with a
            // null provider, the "/" in the pattern stands for the current culture's date
            // separator.
            if (sTipoD == "F")
                Resultado = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = nodeParam.SelectSingleNode("Valor").InnerText.ToString();
            // Returns a boxed DateTime for type F and a string for any other type code, so callers
            // must handle both.
            return Resultado;
        }

        /// <summary>
        /// Returns whole years between the birth date and now, or an empty string when the text
        /// is neither in the exact dd/MM/yy shape nor a date in the current culture's format. The text comes from ToString() on a reader
        /// value, so whether it parses depends on how the current culture formats that value. A
        /// NULL column also yields an empty result.
        /// </summary>
        public string EdadPensionado(string fechaNacimientoStr)
        {
            // Stays empty when neither parse attempt succeeds, for example for the empty text a
            // NULL column produces.
            string edad = string.Empty;
            DateTime fechaNacimiento;
            // The exact two-digit-year pattern is tried first with the invariant culture; the
            // fallback is a general parse in the current culture, which accepts the form that
            // DateTime.ToString produces in that same culture.
            if (DateTime.TryParseExact(fechaNacimientoStr, "dd/MM/yy", CultureInfo.InvariantCulture, DateTimeStyles.None, out fechaNacimiento)
                || DateTime.TryParse(fechaNacimientoStr, CultureInfo.CurrentCulture, DateTimeStyles.None, out fechaNacimiento))
            {
                // A parsed date later than now comes from a two-digit year read into the future;
                // moving it back 100 years, so that 2045 becomes 1945, gives a birth date in the
                // past.
                if (fechaNacimiento > DateTime.Now)
                {
                    fechaNacimiento = fechaNacimiento.AddYears(-100);
                }

                // The current time is read once so the year difference and the birthday check
                // below use the same instant.
                DateTime fechaActual = DateTime.Now;

                // Calculamos la edad
                int edadAnios = fechaActual.Year - fechaNacimiento.Year;
                // The plain year difference is one too high when this year's birthday is still
                // ahead: born 15/08/1990 and checked on 10/03/2025 gives 2025 − 1990 = 35, but
                // 15/08/2025 is later than now, so the age becomes 34. On the birthday itself, the
                // birthday falls at midnight and now is later, so the full count stands.
                if (fechaActual < fechaNacimiento.AddYears(edadAnios))
                {
                    edadAnios--;
                }
                // Written as plain integer text with no padding or unit.
                edad = edadAnios.ToString();
            }
            else
            {
                edad = string.Empty;
            }

            return edad;
        }
	}
}
