/*
 * Reads and writes change-management records in three tables: a header in GESTIONCAMBIOINFO_TSS,
 * impacts in GESTIONCAMBIOIMPACTO_TSS and activities in GESTIONCAMBIOACTIVIDAD_TSS, the last two
 * tied to a header by CODGESTION. Every write follows the same path: a Motor.Seguridad.Permiso
 * check, a parameterized statement built on the shared dcInsDatos command, Motor.EjecutarNoQuery,
 * then a Motor.Auditoria.Pista entry listing the field values. Deletes only set ESTADO to 0, and
 * the list loads keep ESTADO = 1, so removed rows stay stored but leave those lists. Loads fill
 * named tables of one shared dataset exposed through the DataSource properties, and a set of
 * single-value lookups turn codes from other tables into text through Motor.LeerEscalar.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Holds one connection and three command/adapter pairs for its whole life; because each call
    /// replaces the text and parameters of a shared command, one instance serves one caller at a
    /// time.
    /// </summary>
    public class GestionCambioBD : BaseBD
    {
        /// <summary>
        /// Shared dataset whose tables GESTIONCAMBIOINFO_TSS, GESTIONCAMBIOIMPACTO_TSS and
        /// GESTIONCAMBIOACTIVIDAD_TSS are filled by the Cargar methods and read back through the
        /// DataSource properties.
        /// </summary>
        private GestionCambioDs dsGestionCambio;
        /// <summary>
        /// Single connection created once; the commands made in the constructor and the one
        /// CargarFiltro builds are all bound to it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Command reused by every insert, update and logical delete; each of those methods clears
        /// its parameters and rewrites its text before executing.
        /// </summary>
        private IDbCommand dcInsDatos;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Select command behind daImpacto; the activity loads also write their query here, so
        /// impact and activity loads share this pair.
        /// </summary>
        private IDbCommand dcSelImpacto;
        private IDbDataAdapter daImpacto;
        /// <summary>
        /// Select command behind daGestion, used only by CargarRegistro.
        /// </summary>
        private IDbCommand dcSelGestion;
        private IDbDataAdapter daGestion;

        /// <summary>
        /// The connection is created first because each command is built on it; each select command
        /// is then wrapped in an adapter, so a load only sets the command text and hands the
        /// adapter to Motor.CargarDatos.
        /// </summary>
        public GestionCambioBD(Motor motor) : base(motor)
        {
            cnBD = Motor.CrearConnection();
            dsGestionCambio = new GestionCambioDs();
            dcInsDatos = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcInsDatos);
            dcSelImpacto = Motor.CrearCommand(cnBD);
            daImpacto = Motor.CrearDataAdapter(dcSelImpacto);
            dcSelGestion = Motor.CrearCommand(cnBD);
            daGestion = Motor.CrearDataAdapter(dcSelGestion);
        }


        #region Insertar y Actualizar Datos

        /// <summary>
        /// Inserts a header row with ESTADO fixed at "1", the value Borrar later replaces with 0;
        /// CODGESTION comes from the caller because the statement does not generate it. Both dates
        /// pass through Convert.ToDateTime, so a string the current culture can't parse throws
        /// FormatException before anything runs.
        /// </summary>
        public void InsertarDatos(object oCODGESTION, object oFECHAVIGENCIA, object oFECHA, object oCODEMPLEADO, object oNOMBRES, object oCODCIUDAD, object oCODSECCIONAL, object oCODCARGO, object oCODSEDE, object oOTRASEDE, object oDESCRIPCIONCAMBIO, object oANALISISRIESGO, object oRECOMENDACIONES, object oUSUARIO)
        {
            object oESTADO = "1";
            Motor.Seguridad.Permiso("GESTIONCAMBIOINFO_TSS ", "I");
            // Clearing is needed because dcInsDatos is shared: each CrearParam call is handed this
            // command and returns the placeholder spliced into the text, so parameters of the
            // previous statement would otherwise stay alongside the new ones.
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "INSERT INTO GESTIONCAMBIOINFO_TSS " +
                                 "(CODGESTION,FECHAVIGENCIA,FECHA,CODEMPLEADO,NOMBRES,CODCIUDAD,CODSECCIONAL,CODCARGO,CODSEDE,OTRASEDE,DESCRIPCIONCAMBIO,ANALISISRIESGO,RECOMENDACIONES,USUARIO,ESTADO) " +
                                 " VALUES (" + Motor.CrearParam(dcInsDatos, "CODGESTION", oCODGESTION) + ", " +
                                        Motor.CrearParam(dcInsDatos, "FECHAVIGENCIA", Convert.ToDateTime(oFECHAVIGENCIA)) + ", " +
                                        Motor.CrearParam(dcInsDatos, "FECHA", Convert.ToDateTime(oFECHA)) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODEMPLEADO", oCODEMPLEADO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "NOMBRES", oNOMBRES) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODCIUDAD", oCODCIUDAD) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODSECCIONAL", oCODSECCIONAL) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODCARGO", oCODCARGO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODSEDE", oCODSEDE) + ", " +
                                        Motor.CrearParam(dcInsDatos, "OTRASEDE", oOTRASEDE) + ", " +
                                        Motor.CrearParam(dcInsDatos, "DESCRIPCIONCAMBIO", oDESCRIPCIONCAMBIO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ANALISISRIESGO", oANALISISRIESGO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "RECOMENDACIONES", oRECOMENDACIONES) + ", " +                                             
                                        Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ESTADO", oESTADO) + ")";

            // The statement runs before the audit entry is built, so the entry describes a write
            // already sent.
            Motor.EjecutarNoQuery(dcInsDatos);

            // Built from the raw arguments, not the converted dates, as
            // "CODGESTION=...,FECHAVIGENCIA=...,..."; ToString is called on every argument, so all
            // of them must be non-null or this line throws after the insert has run.
            string oCampos = String.Format("CODGESTION={0},FECHAVIGENCIA={1},FECHA={2},CODEMPLEADO={3},NOMBRES={4},CODCIUDAD={5},CODSECCIONAL={6},CODCARGO={7},CODSEDE={8},OTRASEDE={9},DESCRIPCIONCAMBIO={10},ANALISISRIESGO={11},RECOMENDACIONES={12},USUARIO={13},ESTADO={14}", oCODGESTION.ToString(), oFECHAVIGENCIA.ToString(), oFECHA.ToString(), oCODEMPLEADO.ToString(), oNOMBRES.ToString(), oCODCIUDAD.ToString(), oCODSECCIONAL.ToString(), oCODCARGO.ToString(), oCODSEDE.ToString(), oOTRASEDE.ToString(), oDESCRIPCIONCAMBIO.ToString(), oANALISISRIESGO.ToString(), oRECOMENDACIONES.ToString(), oUSUARIO.ToString(), oESTADO.ToString());
            // Logs module "SO", the table name and action letter "I" together with the field list.
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS ", "I", oCampos);

        }

        /// <summary>
        /// Rewrites every header column except ESTADO for the row whose CODGESTION matches; since
        /// ESTADO is untouched, updating a header removed with Borrar does not bring it back. Dates
        /// are converted as in InsertarDatos.
        /// </summary>
        public void ActualizarDatos(object oCODGESTION, object oFECHAVIGENCIA, object oFECHA, object oCODEMPLEADO, object oNOMBRES, object oCODCIUDAD, object oCODSECCIONAL, object oCODCARGO, object oCODSEDE, object oOTRASEDE, object oDESCRIPCIONCAMBIO, object oANALISISRIESGO, object oRECOMENDACIONES, object oUSUARIO)
        {

            Motor.Seguridad.Permiso("GESTIONCAMBIOINFO_TSS ", "U");
            dcInsDatos.Parameters.Clear();
            // The WHERE parameter is created last, so parameters are registered in the same order
            // as their placeholders in the text.
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOINFO_TSS SET " +
                                    "FECHAVIGENCIA = " + Motor.CrearParam(dcInsDatos, "FECHAVIGENCIA", Convert.ToDateTime(oFECHAVIGENCIA)) + ", " +
                                    "FECHA=" + Motor.CrearParam(dcInsDatos, "FECHA", Convert.ToDateTime(oFECHA)) + "," +
                                    "CODEMPLEADO=" + Motor.CrearParam(dcInsDatos, "CODEMPLEADO", oCODEMPLEADO) + "," +
                                    "NOMBRES=" + Motor.CrearParam(dcInsDatos, "NOMBRES", oNOMBRES) + "," +
                                    "CODCIUDAD=" + Motor.CrearParam(dcInsDatos, "CODCIUDAD", oCODCIUDAD) + "," +
                                    "CODSECCIONAL=" + Motor.CrearParam(dcInsDatos, "CODSECCIONAL", oCODSECCIONAL) + "," +
                                    "CODCARGO=" + Motor.CrearParam(dcInsDatos, "CODCARGO", oCODCARGO) + "," +
                                    "CODSEDE=" + Motor.CrearParam(dcInsDatos, "CODSEDE", oCODSEDE) + "," +
                                    "OTRASEDE=" + Motor.CrearParam(dcInsDatos, "OTRASEDE", oOTRASEDE) + "," +
                                    "DESCRIPCIONCAMBIO=" + Motor.CrearParam(dcInsDatos, "DESCRIPCIONCAMBIO", oDESCRIPCIONCAMBIO) + "," +
                                    "ANALISISRIESGO=" + Motor.CrearParam(dcInsDatos, "ANALISISRIESGO", oANALISISRIESGO) + "," +
                                    "RECOMENDACIONES=" + Motor.CrearParam(dcInsDatos, "RECOMENDACIONES", oRECOMENDACIONES) + "," +                                    
                                    "USUARIO=" + Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) + " WHERE CODGESTION = " + Motor.CrearParam(dcInsDatos, "CODGESTION", oCODGESTION);

            // A CODGESTION with no row updates nothing; the result of EjecutarNoQuery is not read,
            // so the audit entry is written either way.
            Motor.EjecutarNoQuery(dcInsDatos);

            // Same field list as the insert minus ESTADO, which this update leaves as stored.
            string oCampos = String.Format("CODGESTION={0},FECHAVIGENCIA={1},FECHA={2},CODEMPLEADO={3},NOMBRES={4},CODCIUDAD={5},CODSECCIONAL={6},CODCARGO={7},CODSEDE={8},OTRASEDE={9},DESCRIPCIONCAMBIO={10},ANALISISRIESGO={11},RECOMENDACIONES={12},USUARIO={13}", oCODGESTION.ToString(), oFECHAVIGENCIA.ToString(), oFECHA.ToString(), oCODEMPLEADO.ToString(), oNOMBRES.ToString(), oCODCIUDAD.ToString(), oCODSECCIONAL.ToString(), oCODCARGO.ToString(), oCODSEDE.ToString(), oOTRASEDE.ToString(), oDESCRIPCIONCAMBIO.ToString(), oANALISISRIESGO.ToString(), oRECOMENDACIONES.ToString(), oUSUARIO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS ", "U", oCampos);

        }

        /// <summary>
        /// Adds an impact row for header oCODGESTION with ESTADO "1"; oCODIMPACTO is supplied by
        /// the caller. IMPACTO stores a code that CargarImpacto turns into a label, where code 1
        /// shows the free text kept in OTRO.
        /// </summary>
        public void InsertarImpacto(object oCODIMPACTO, object oIMPACTO, object oOTRO, object oANALISIS, object oUSUARIO, object oCODGESTION)
        {
            object oESTADO = "1";
            Motor.Seguridad.Permiso("GESTIONCAMBIOIMPACTO_TSS ", "I");
            dcInsDatos.Parameters.Clear();
            // VALUES follow the column list, where CODGESTION comes before USUARIO, not the order
            // of the method's arguments.
            dcInsDatos.CommandText = "INSERT INTO GESTIONCAMBIOIMPACTO_TSS " +
                                 "(CODIMPACTO,IMPACTO,OTRO,ANALISIS,CODGESTION,USUARIO,ESTADO) " +
                                 " VALUES (" + Motor.CrearParam(dcInsDatos, "CODIMPACTO", oCODIMPACTO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "IMPACTO", oIMPACTO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "OTRO", oOTRO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ANALISIS", oANALISIS) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODGESTION", oCODGESTION) + ", " +
                                        Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ESTADO", oESTADO) + ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODIMPACTO=={0},IMPACTO={1},OTRO={2},ANALISIS={3},CODGESTION={4},USUARIO={5},ESTADO={6}", oCODIMPACTO.ToString(), oIMPACTO.ToString(), oOTRO.ToString(), oANALISIS.ToString(), oCODGESTION.ToString(), oUSUARIO.ToString(), oESTADO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS ", "I", oCampos);

        }

        /// <summary>
        /// Changes IMPACTO, OTRO, ANALISIS and USUARIO by CODIMPACTO; CODGESTION and ESTADO keep
        /// their stored values, so this call neither moves an impact to another header nor
        /// reactivates it.
        /// </summary>
        public void ActualizaImpacto(object oCODIMPACTO, object oIMPACTO, object oOTRO, object oANALISIS, object oUSUARIO)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOIMPACTO_TSS ", "U");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOIMPACTO_TSS SET " +
                                    "IMPACTO = " + Motor.CrearParam(dcInsDatos, "IMPACTO", oIMPACTO) + ", " +
                                    "OTRO = " + Motor.CrearParam(dcInsDatos, "OTRO", oOTRO) + ", " +
                                    "ANALISIS = " + Motor.CrearParam(dcInsDatos, "ANALISIS", oANALISIS) + ", " +
                                    "USUARIO = " + Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) +
                                    " WHERE CODIMPACTO = " + Motor.CrearParam(dcInsDatos, "CODIMPACTO", oCODIMPACTO);

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODIMPACTO={0},IMPACTO={1},OTRO={2},ANALISIS={3},USUARIO={4}", oCODIMPACTO.ToString(), oIMPACTO.ToString(), oOTRO.ToString(), oANALISIS.ToString(), oUSUARIO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS ", "U", oCampos);

        }


        /// <summary>
        /// Logical delete: ESTADO becomes 0 and the row stays, so CargarImpacto, which keeps ESTADO
        /// = 1, stops listing it while CargarImpactoSolo, which has no ESTADO filter, still loads
        /// it.
        /// </summary>
        public void EliminarImpacto(object oCODIMPACTO)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOIMPACTO_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            // The 0 is written as a literal, leaving CODIMPACTO as the only parameter.
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOIMPACTO_TSS SET " +
                                    "ESTADO = 0 " +
                                    " WHERE CODIMPACTO = " + Motor.CrearParam(dcInsDatos, "CODIMPACTO", oCODIMPACTO);

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODIMPACTO={0}", oCODIMPACTO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOIMPACTO_TSS ", "D", oCampos);

        }

        /// <summary>
        /// Logical delete of an activity by CODACTIVIDAD: hidden from CargarActividad afterwards
        /// but still readable through CargarActividadSola, and ActualizarActividad sets its ESTADO
        /// back to 1.
        /// </summary>
        public void EliminarActividad(object oCODACTIVIDAD)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS ", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOACTIVIDAD_TSS SET " +
                                    "ESTADO = 0 " +
                                    " WHERE CODACTIVIDAD = " + Motor.CrearParam(dcInsDatos, "CODACTIVIDAD", oCODACTIVIDAD);

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODACTIVIDAD={0}", oCODACTIVIDAD.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOACTIVIDAD_TSS ", "D", oCampos);

        }


        /// <summary>
        /// Logical delete of a header: only its own ESTADO becomes 0, while impacts and activities
        /// with the same CODGESTION keep ESTADO 1 and still appear in CargarImpacto and
        /// CargarActividad for that code.
        /// </summary>
        public void Borrar(object oCODGESTION)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOINFO_TSS", "D");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOINFO_TSS SET " +
                                       "ESTADO = 0 " +
                                       " WHERE CODGESTION = " + Motor.CrearParam(dcInsDatos, "CODGESTION", oCODGESTION);

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODGESTION={0}", oCODGESTION.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS", "D", oCampos);

        }


        /// <summary>
        /// Adds an activity row for header oCODGESTION with ESTADO "1". The two dates are bound as
        /// given, without the Convert.ToDateTime the header dates get, so their type is whatever
        /// the caller passes.
        /// </summary>
        public void InsertarActividad(object oCODACTIVIDAD, object oACTIVIDAD, object oIDENTIFICACION, object oNOMBRE, object oCOMUNICAR, object oFECHACUMPLIMIENTO, object oFECHAEJECUCION, object oCAMBIOS, object oUSUARIO, object oCODGESTION, object oCARGO, object oOBSERVACION)

        {
            object oESTADO = "1";
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS  ", "I");
            dcInsDatos.Parameters.Clear();
            // The column list puts FECHAEJECUCION before FECHACUMPLIMIENTO, the reverse of the
            // argument order, and the VALUES follow the column list, so each date still lands in
            // its own column.
            dcInsDatos.CommandText = "INSERT INTO GESTIONCAMBIOACTIVIDAD_TSS  " +
                                 "(CODACTIVIDAD,ACTIVIDAD,IDENTIFICACION,NOMBRE,COMUNICAR,FECHAEJECUCION,FECHACUMPLIMIENTO,CAMBIOS,ESTADO,USUARIO,CODGESTION, CARGO, OBSERVACION) " +
                                 " VALUES (" + Motor.CrearParam(dcInsDatos, "CODACTIVIDAD", oCODACTIVIDAD) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ACTIVIDAD", oACTIVIDAD) + ", " +
                                        Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIDENTIFICACION) + ", " +
                                        Motor.CrearParam(dcInsDatos, "NOMBRE", oNOMBRE) + ", " +
                                        Motor.CrearParam(dcInsDatos, "COMUNICAR", oCOMUNICAR) + ", " +
                                        Motor.CrearParam(dcInsDatos, "FECHAEJECUCION", oFECHAEJECUCION) + ", " +
                                        Motor.CrearParam(dcInsDatos, "FECHACUMPLIMIENTO", oFECHACUMPLIMIENTO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CAMBIOS", oCAMBIOS) + ", " +
                                        Motor.CrearParam(dcInsDatos, "ESTADO", oESTADO) + "," + 
                                        Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CODGESTION", oCODGESTION) + ", " +
                                        Motor.CrearParam(dcInsDatos, "CARGO", oCARGO) + ", " +
                                        Motor.CrearParam(dcInsDatos, "OBSERVACION", oOBSERVACION) + ")";

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODACTIVIDAD={0},ACTIVIDAD={1},IDENTIFICACION={2},NOMBRE={3},COMUNICAR={4},FECHAEJECUCION={5},FECHACUMPLIMIENTO={6},CAMBIOS={7},ESTADO={8},USUARIO={9},CODGESTION={10}, CARGO={11}",
           oCODACTIVIDAD.ToString(), oACTIVIDAD.ToString(), oIDENTIFICACION.ToString(), oNOMBRE.ToString(), oCOMUNICAR.ToString(), oFECHAEJECUCION.ToString(), oFECHACUMPLIMIENTO.ToString(), oCAMBIOS.ToString(),
           oESTADO.ToString(), oUSUARIO.ToString(), oCODGESTION.ToString(), oCARGO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOACTIVIDAD_TSS  ", "I", oCampos);

        }

        /// <summary>
        /// Rewrites an activity by CODACTIVIDAD and sets ESTADO to "1", so updating an activity
        /// that EliminarActividad had deactivated makes CargarActividad list it again. oCODGESTION
        /// is not part of the statement; it only appears in the audit text.
        /// </summary>
        public void ActualizarActividad(object oCODACTIVIDAD, object oACTIVIDAD, object oIDENTIFICACION, object oNOMBRE, object oCOMUNICAR, object oFECHACUMPLIMIENTO, object oFECHAEJECUCION, object oCAMBIOS, object oUSUARIO, object oCODGESTION, object oCARGO, object oOBSERVACION)
        {
            object oESTADO = "1";
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS  ", "U");
            dcInsDatos.Parameters.Clear();
            dcInsDatos.CommandText = "UPDATE GESTIONCAMBIOACTIVIDAD_TSS  SET " +
                                    "ACTIVIDAD = " + Motor.CrearParam(dcInsDatos, "ACTIVIDAD", oACTIVIDAD) + ", " +
                                    "IDENTIFICACION = " + Motor.CrearParam(dcInsDatos, "IDENTIFICACION", oIDENTIFICACION) + "," +
                                    "NOMBRE = " + Motor.CrearParam(dcInsDatos, "NOMBRE", oNOMBRE) + ", " +
                                    "COMUNICAR = " + Motor.CrearParam(dcInsDatos, "COMUNICAR", oCOMUNICAR) + ", " +
                                    "FECHAEJECUCION = " + Motor.CrearParam(dcInsDatos, "FECHAEJECUCION", oFECHAEJECUCION) + ", " +
                                    "FECHACUMPLIMIENTO= " + Motor.CrearParam(dcInsDatos, "FECHACUMPLIMIENTO", oFECHACUMPLIMIENTO) + ", " +
                                    "CAMBIOS = " + Motor.CrearParam(dcInsDatos, "CAMBIOS", oCAMBIOS) + "," +
                                    "ESTADO = " + Motor.CrearParam(dcInsDatos, "ESTADO", oESTADO) + "," +
                                    "USUARIO = " + Motor.CrearParam(dcInsDatos, "USUARIO", oUSUARIO) + "," +
                                    "CARGO = " + Motor.CrearParam(dcInsDatos, "CARGO", oCARGO) + "," +
                                    "OBSERVACION = " + Motor.CrearParam(dcInsDatos, "OBSERVACION", oOBSERVACION) +
                                    " WHERE CODACTIVIDAD = " + Motor.CrearParam(dcInsDatos, "CODACTIVIDAD", oCODACTIVIDAD);

            Motor.EjecutarNoQuery(dcInsDatos);

            string oCampos = String.Format("CODACTIVIDAD={0},ACTIVIDAD={1},IDENTIFICACION={2},NOMBRE={3},COMUNICAR={4},FECHAEJECUCION={5},FECHACUMPLIMIENTO={6},CAMBIOS={7},ESTADO={8},USUARIO={9},CODGESTION={10}, CARGO={11}",
            oCODACTIVIDAD.ToString(), oACTIVIDAD.ToString(), oIDENTIFICACION.ToString(), oNOMBRE.ToString(), oCOMUNICAR.ToString(), oFECHAEJECUCION.ToString(), oFECHACUMPLIMIENTO.ToString(), oCAMBIOS.ToString(), 
            oESTADO.ToString(), oUSUARIO.ToString(), oCODGESTION.ToString(), oCARGO.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOACTIVIDAD_TSS  ", "U", oCampos);

        }
        #endregion

        #region Impacto
        /// <summary>
        /// Table filled by both CargarImpacto and CargarImpactoSolo; its IMPACTO column holds
        /// labels or raw codes depending on which of them ran last.
        /// </summary>
        public DataTable DataSourceImpacto
        {
            get { return dsGestionCambio.Tables["GESTIONCAMBIOIMPACTO_TSS"]; }
        }

        /// <summary>
        /// Lists the impacts of one header whose ESTADO is 1. The CASE turns IMPACTO into display
        /// text: 1 shows the row's own OTRO text, 2 to 5 give fixed labels, and any other code
        /// yields NULL; e.g., IMPACTO 3 reads 'Requisitos Legales'. The raw OTRO column is returned
        /// as well.
        /// </summary>
        public void CargarImpacto(string oCODGESTION)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS", "S");
            dcSelImpacto.Parameters.Clear();
            dcSelImpacto.CommandText = "SELECT CODIMPACTO, CASE IMPACTO WHEN 1 THEN OTRO WHEN 2 THEN 'Peligros y/o Riesgos' WHEN 3 THEN 'Requisitos Legales' WHEN 4 THEN 'Sistema de Gestión' WHEN 5 THEN 'Procedimientos o Instrucciones de Trabajo' END as IMPACTO, OTRO, ANALISIS, CODGESTION, USUARIO, ESTADO " +
                " from  GESTIONCAMBIOIMPACTO_TSS  t1  \r\n                where CODGESTION = " + Motor.CrearParam(dcSelImpacto, "CODGESTION", oCODGESTION) + 
                " and ESTADO = " + Motor.CrearParam(dcSelImpacto, "ESTADO", 1);
            // Fills GESTIONCAMBIOIMPACTO_TSS through daImpacto, whose select command is the
            // dcSelImpacto text just set.
            Motor.CargarDatos(dsGestionCambio, daImpacto, "GESTIONCAMBIOIMPACTO_TSS");
        }

        /// <summary>
        /// Loads one impact by CODIMPACTO with IMPACTO as its raw code and no ESTADO filter, so a
        /// deactivated impact still loads; it fills the same table as CargarImpacto.
        /// </summary>
        public void CargarImpactoSolo(object oCODIMPACTO)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS", "S");
            dcSelImpacto.Parameters.Clear();
            dcSelImpacto.CommandText = "SELECT CODIMPACTO, IMPACTO, OTRO, ANALISIS, CODGESTION, USUARIO, ESTADO " +
                " from  GESTIONCAMBIOIMPACTO_TSS  t1  \r\n                where CODIMPACTO = " + Motor.CrearParam(dcSelImpacto, "CODIMPACTO", oCODIMPACTO);
            Motor.CargarDatos(dsGestionCambio, daImpacto, "GESTIONCAMBIOIMPACTO_TSS");
        }
        #endregion


        #region Actividad
        /// <summary>
        /// Table filled by CargarActividad and CargarActividadSola.
        /// </summary>
        public DataTable DataSourceActividad
        {
            get { return dsGestionCambio.Tables["GESTIONCAMBIOACTIVIDAD_TSS"]; }
        }

        /// <summary>
        /// Lists the activities of one header whose ESTADO is 1, showing CAMBIOS as '' for 0, 'Si'
        /// for 1, 'No' for 2 and NULL for anything else. It runs on dcSelImpacto and daImpacto, the
        /// pair the impact loads use, so it must not be interleaved with an impact load on the same
        /// instance.
        /// </summary>
        public void CargarActividad(string oCODGESTION)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS", "S");
            dcSelImpacto.Parameters.Clear();
            dcSelImpacto.CommandText = "SELECT CODACTIVIDAD,ACTIVIDAD,IDENTIFICACION,NOMBRE,COMUNICAR,FECHAEJECUCION,FECHACUMPLIMIENTO,CASE CAMBIOS WHEN 0 THEN '' WHEN 1 THEN 'Si' WHEN 2 THEN 'No' END AS CAMBIOS,ESTADO,USUARIO,CODGESTION, CARGO, OBSERVACION " +
                "from  GESTIONCAMBIOACTIVIDAD_TSS  t1 \r\n                where CODGESTION = " + Motor.CrearParam(dcSelImpacto, "CODGESTION", oCODGESTION) +
                " and ESTADO = " + Motor.CrearParam(dcSelImpacto, "ESTADO", 1);
            // The table name passed here decides where the rows land, since the adapter is shared
            // with the impact loads.
            Motor.CargarDatos(dsGestionCambio, daImpacto, "GESTIONCAMBIOACTIVIDAD_TSS");
        }

        /// <summary>
        /// Loads one activity by CODACTIVIDAD whatever its ESTADO, with CAMBIOS as its raw code
        /// rather than the Si/No text.
        /// </summary>
        public void CargarActividadSola(object oCodActividad)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOACTIVIDAD_TSS", "S");
            dcSelImpacto.Parameters.Clear();
            dcSelImpacto.CommandText = "SELECT CODACTIVIDAD,ACTIVIDAD,IDENTIFICACION,NOMBRE,COMUNICAR,FECHAEJECUCION,FECHACUMPLIMIENTO,CAMBIOS, ESTADO,USUARIO,CODGESTION, CARGO, OBSERVACION " +
                " from  GESTIONCAMBIOACTIVIDAD_TSS  t1 \r\n                where CODACTIVIDAD = " + Motor.CrearParam(dcSelImpacto, "CODACTIVIDAD", oCodActividad);
            Motor.CargarDatos(dsGestionCambio, daImpacto, "GESTIONCAMBIOACTIVIDAD_TSS");
        }
        #endregion


         #region Matriz
        /// <summary>
        /// Header table filled by CargarRegistro.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsGestionCambio.Tables["GESTIONCAMBIOINFO_TSS"]; }
        }

        /// <summary>
        /// Loads one header by CODGESTION with no ESTADO filter, so a record removed with Borrar
        /// still loads; USUARIO and ESTADO are not selected. Unlike the other loads, this one also
        /// writes an audit entry, with action "S".
        /// </summary>
        public void CargarRegistro(string oCodMatriz)
        {
            Motor.Seguridad.Permiso("GESTIONCAMBIOINFO_TSS", "S");
            dcSelGestion.Parameters.Clear();
            dcSelGestion.CommandText = "SELECT  \r\n                        CODGESTION,\r\n                        FECHAVIGENCIA,\r\n                        FECHA,\r\n                        CODEMPLEADO,\r\n                        NOMBRES,\r\n                        CODCIUDAD,\r\n                        CODSECCIONAL,\r\n                        CODCARGO,\r\n                        CODSEDE,\r\n                        OTRASEDE,\r\n                        DESCRIPCIONCAMBIO,\r\n                        ANALISISRIESGO,\r\n                        RECOMENDACIONES FROM  GESTIONCAMBIOINFO_TSS WHERE CODGESTION = " + Motor.CrearParam(dcSelGestion, "CODGESTION", oCodMatriz);
            Motor.CargarDatos(dsGestionCambio, daGestion, "GESTIONCAMBIOINFO_TSS");
            string oCampos = String.Format("CODGESTION={0}", oCodMatriz.ToString());
            Motor.Auditoria.Pista("SO", "GESTIONCAMBIOINFO_TSS", "S", oCampos);
        }

        /// <summary>
        /// Builds a new command on the shared connection whose text is a chain of AND conditions
        /// for the non-empty filters followed by an ordering on the first column, and returns it
        /// unexecuted. ToString is called on each argument, so none may be null.
        /// </summary>
        public IDbCommand CargarFiltro(object oIdentificacion, object oCiudad, object oSeccional, object oEdificio)
        {
            IDbCommand command = Motor.CrearCommand(cnBD);
            {
                // An empty string skips its filter; e.g., with only oSeccional set to "3" the text
                // becomes " AND CODSECCIONAL = " plus its placeholder, then " order by 1 desc".
                if (oIdentificacion.ToString() != "") command.CommandText += " AND " + Motor.Sql.DividirParaLike(oIdentificacion.ToString(), "CODEMPLEADO", command) + " ";
                if (oCiudad.ToString() != "") command.CommandText += " AND " + Motor.Sql.DividirParaLike(oCiudad.ToString(), "CODIGOCIUDAD", command) + " ";
                // Seccional is matched exactly through a parameter, while the other three go
                // through Motor.Sql.DividirParaLike, which receives the command and so can add its
                // own parameters to it.
                if (oSeccional.ToString() != "") command.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(command, "CODSECCIONAL", oSeccional.ToString());
                if (oEdificio.ToString() != "") command.CommandText += " AND " + Motor.Sql.DividirParaLike(oEdificio.ToString(), "CODSEDE", command) + " ";
                command.CommandText += " order by 1 desc";
                return command;
            }
        }        

        #endregion
        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; e.g., O'Neil
        /// becomes O''Neil. Null stays null, and concatenating it into the query yields an empty
        /// literal ''.
        /// </summary>
        private static string EscaparTexto(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits and underscores; e.g.,
        /// CODCENTROTRABAJO passes while "CIUDAD, X" or "" fail. char.IsLetterOrDigit is
        /// Unicode-aware, so accented letters pass too. Callers use it before concatenating a
        /// column name into SQL unquoted.
        /// </summary>
        private static bool EsNombreCampo(string campo)
        {
            if (string.IsNullOrEmpty(campo)) return false;
            foreach (char c in campo)
            {
                if (!char.IsLetterOrDigit(c) && c != '_') return false;
            }
            return true;
        }

        /// <summary>
        /// The decimal code is concatenated as text, so it needs no quoting; the cast requires
        /// LeerEscalar to return a string or null, otherwise it throws InvalidCastException. The
        /// other lookups that cast follow the same rule.
        /// </summary>
        public string Ciudad(decimal CodCiudad)
        {
            String Datos = "Select CIUDAD From Ciudad_TH where CodCiudad=" + CodCiudad.ToString();
            string sCiudad;
            sCiudad = (string)Motor.LeerEscalar(Datos, "");
            return sCiudad;
        }

        /// <summary>
        /// Compares the code as a quoted string literal, escaped with EscaparTexto, and returns the
        /// diagnosis type description.
        /// </summary>
        public string CIE10(string CodCIE)
        {
            String Datos = "Select DIAGNOSTICOTIPO From DIAGNOSTICOTIPO_TCL where CODDIAGNOSTICOTIPO='" + EscaparTexto(CodCIE) + "'";
            string sCie;
            sCie = (string)Motor.LeerEscalar(Datos, "");
            return sCie;
        }
        /// <summary>
        /// Joins the group table to the diagnosis type table on CODGRUPO and returns the group name
        /// for the matching diagnosis code.
        /// </summary>
        public string CIE10Grupo(string CodCIE)
        {
            String Datos = "Select t.GRUPO From DIAGNOSTICOTIPOGRUPO_TCL t, DIAGNOSTICOTIPO_TCL t1 where t.CODGRUPO = t1.CODGRUPO AND t1.CODDIAGNOSTICOTIPO='" + EscaparTexto(CodCIE) + "'";
            string sCieGrupo;
            sCieGrupo = (string)Motor.LeerEscalar(Datos, "");
            return sCieGrupo;
        }
        /// <summary>
        /// Returns the SECCIONAL text for the given code.
        /// </summary>
        public string Seccional(decimal CodSeccional)
        {
            String Datos = "Select SECCIONAL From Seccional_TSS where CodSeccional=" + CodSeccional.ToString();
            string sSeccional;
            sSeccional = (string)Motor.LeerEscalar(Datos, "");
            return sSeccional;
        }

        /// <summary>
        /// Returns the EMPRESA text for the given code.
        /// </summary>
        public string Empresa(decimal CodEmpresa)
        {
            String Datos = "Select EMPRESA From EMPRESA_TPP where CodEmpresa=" + CodEmpresa.ToString();
            string sEmpresa;
            sEmpresa = (string)Motor.LeerEscalar(Datos, "");
            return sEmpresa;
        }

        /// <summary>
        /// Returns the CentroTrabajo text whose CodCentroTrabajo matches the given code.
        /// </summary>
        public string Edificio(decimal CodEdificio)
        {
            String Datos = "Select CentroTrabajo From CENTROTRABAJO_TSS where CodCentroTrabajo=" + CodEdificio.ToString();
            string sEdificio;
            sEdificio = (string)Motor.LeerEscalar(Datos, "");
            return sEdificio;
        }

        /// <summary>
        /// Both CODCLASIFICACION and CODDEPENDIENTE must match, so the same classification code can
        /// yield different values under different parent codes.
        /// </summary>
        public string Peligro(decimal CodPeligro, decimal Depende)
        {
            String Datos = "Select VALOR From CLASIFICACIONPELIGROSTIPO_TSS where CODCLASIFICACION=" + CodPeligro.ToString() + " AND CODDEPENDIENTE = " + Depende.ToString();
            string sPeligro;
            sPeligro = (string)Motor.LeerEscalar(Datos, "");
            return sPeligro;
        }

        /// <summary>
        /// Returns any CENTROTRABAJO_TSS column named by Campo; a name failing EsNombreCampo
        /// returns "" without querying. Convert.ToString lets numbers or dates come back as text,
        /// and a null or DBNull result becomes "".
        /// </summary>
        public string InfoEdificio(decimal CodEdificio, string Campo)
        {
            if (!EsNombreCampo(Campo)) return "";
            String Datos = "Select " + Campo + " From CENTROTRABAJO_TSS where CODCENTROTRABAJO=" + CodEdificio.ToString();
            string sEdificio;
            sEdificio = Convert.ToString(Motor.LeerEscalar(Datos, ""));
            return sEdificio;
        }

        /// <summary>
        /// Returns VALOR of INDICADORESPARAMETRO_TSS for the given CodRegistro.
        /// </summary>
        public string IndicadorParametro(decimal Codigo)
        {
            String Datos = "Select VALOR From INDICADORESPARAMETRO_TSS where CodRegistro=" + Codigo.ToString();
            string sParametro;
            sParametro = (string)Motor.LeerEscalar(Datos, "");
            return sParametro;
        }

        /// <summary>
        /// Returns the CARGO text for the given CODCARGO.
        /// </summary>
        public string Cargo(decimal Codigo)
        {
            String Datos = "Select CARGO From CARGO_TPP where CODCARGO=" + Codigo.ToString();
            string sCargo;
            sCargo = (string)Motor.LeerEscalar(Datos, "");
            return sCargo;
        }

        /// <summary>
        /// Like Cargo, but reads ITEM from MATRIZROLESITEM_TSS with the fixed condition TIPO=2
        /// added to the code match.
        /// </summary>
        public string CargoSST(decimal Codigo)
        {
            String Datos = "Select ITEM From MATRIZROLESITEM_TSS where TIPO=2 AND CODMATRIZITEM=" + Codigo.ToString();
            string sCargo;
            sCargo = (string)Motor.LeerEscalar(Datos,"");
            return sCargo;
        }

        /// <summary>
        /// Concatenates first name, second name, first and second surname with the operator from
        /// Motor.Sql.Concat, a space between each piece; a missing NOMBRE2 becomes '' and a missing
        /// APELLIDO2 becomes ' ', so e.g. ANA, null, RUIZ, null gives "ANA  RUIZ  " with two double
        /// spaces.
        /// </summary>
        public string NombreEmpleado(decimal CodEmpleado)
        {
            String Datos = "SELECT NOMBRE1" + Motor.Sql.Concat() + "' ' " + Motor.Sql.Concat() + " COALESCE(NOMBRE2, '') " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " APELLIDO1 " + Motor.Sql.Concat() + " ' ' " + Motor.Sql.Concat() + " COALESCE(APELLIDO2,' ') FROM EMPLEADO_TPP where CODEMPLEADO= " + CodEmpleado.ToString();
            string sNombre;
            sNombre = (string)Motor.LeerEscalar(Datos, "");
            return sNombre;
        }

        /// <summary>
        /// Campo is checked first, even for Marca and Clase. Those two names, compared
        /// case-sensitively, swap the query for a join on PESVTIPO_TSS that returns the VALOR text
        /// of the stored code; any other valid name reads that column directly, so "marca" skips
        /// the join. Convert.ToString turns a null result into "".
        /// </summary>
        public string ObtenerInfoVehiculo(string Placa, string Campo)
        {
            if (!EsNombreCampo(Campo)) return "";
            String Datos = "select " + Campo + " from PESVVEHICULO_TSS where Placa='" + EscaparTexto(Placa) + "'";
            if (Campo == "Marca")
            {
                Datos = "select t2.VALOR from PESVVEHICULO_TSS t1, PESVTIPO_TSS t2 WHERE t1.MARCA = t2.CODREGISTRO AND Placa='" + EscaparTexto(Placa) + "'";
            }
            if (Campo == "Clase")
            {
                Datos = "select t2.VALOR from PESVVEHICULO_TSS t1, PESVTIPO_TSS t2 WHERE t1.CLASE = t2.CODREGISTRO AND Placa='" + EscaparTexto(Placa) + "'";
            }
            string sInfo;
            sInfo = Convert.ToString(Motor.LeerEscalar(Datos, ""));
            return sInfo;
        }

        /// <summary>
        /// Compares both the vehicle id and the driver identification as escaped string literals
        /// and returns Nombre of the matching row.
        /// </summary>
        public string ObtenerInfoVehiculoConductor(string IdPlaca, string IdentificacionConductor)
        {
            String Datos = "select Nombre from PESVVEHICULOCON_TSS where CodVehiculo='" + EscaparTexto(IdPlaca) + "' AND Identificacion = '" + EscaparTexto(IdentificacionConductor) + "'";
            string sInfo;
            sInfo = (string)Motor.LeerEscalar(Datos, "");
            return sInfo;
        }

    }
}
