/*
 * Stores, reads and lists preventive-action records of one database table through the shared Motor
 * object. The constructor builds fixed insert, update, delete and select-by-key commands on one
 * connection. Insertar, Actualizar and Borrar then fill parameters and run a command. Seleccionar
 * and the two list loaders fill table results into an owned dataset, which the DataSource
 * properties expose. Each single-record operation checks a permission with Motor.Seguridad before
 * touching the database and writes an audit entry with Motor.Auditoria only after the database
 * call returns. CargarFiltro does not run anything; it only builds condition text for a caller.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
   /// <summary>
   /// Data-access class for the preventive-action table; it inherits the Motor engine from BaseBD
   /// and owns every command, adapter and dataset it creates.
   /// </summary>
   public class AccionesPreventivasBD: BaseBD
    {
        /// <summary>
        /// Typed dataset that receives both the single-record load (table ACCIONESPREVENTIVAS_TSS)
        /// and the list loads (table ACCIONESPREVENTIVAS_TSSFUNC); the DataSource properties read
        /// from it, so they only hold rows after the matching load method has run.
        /// </summary>
        private AccionesPreventivasDs dsAccionesPreventivas;
        /// <summary>
        /// Public dataset read by DataSourceFiltro through its "Filtro" table; this class never
        /// assigns it, so it stays null until code outside the class sets it.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Insert command whose text and parameter placeholders are fixed in the constructor;
        /// Insertar only assigns values to it before each run.
        /// </summary>
        private IDbCommand dcIns;
        private IDbCommand dcInsDatos;

        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Select command whose text is rebuilt on every call to either list loader, unlike the
        /// other commands whose text is set once.
        /// </summary>
        private IDbCommand dcSelFechas;
        private IDbCommand dcSelCC;
        private IDbCommand dcSelGeneral;

        private IDbCommand dcSelFiltro;

        /// <summary>
        /// Single connection created by Motor and shared by every command below, so all statements
        /// of one instance go through the same connection object.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Adapter over dcSel; assigning dcSel's parameter and then filling through this adapter is
        /// how Seleccionar loads one record.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Adapter over dcSelFechas, so each fill runs whatever text the last list-loader call
        /// placed on that command.
        /// </summary>
        private IDbDataAdapter daDatosFecha;
        private IDbDataAdapter daDatosCC;
        private IDbDataAdapter daFiltro;
        private IDbDataAdapter daSelGeneral;


        /// <summary>
        /// Builds the connection, the commands and the adapters, then sets the fixed SQL texts.
        /// Adapters are created before the texts are set, which works because each adapter holds
        /// the command object rather than a copy of its text.
        /// </summary>
        public AccionesPreventivasBD(Motor MotorBD) : base(MotorBD)
        {
            dsAccionesPreventivas = new AccionesPreventivasDs();

            // Every command receives cnBD, so disposing the connection in Dispose affects all of
            // them at once.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC = Motor.CrearCommand(cnBD);
            dcSelGeneral = Motor.CrearCommand(cnBD);

            // Each adapter wraps its select command, so parameter values set on the command later
            // are the ones used when the adapter fills.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC = Motor.CrearDataAdapter(dcSelCC);
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // Each CrearParam call receives dcIns and its result is spliced into the VALUES list
            // in place of a literal, so column order and placeholder order must match one to one
            // when a column is added or removed.
            dcIns.CommandText = "Insert into ACCIONESPREVENTIVAS_TSS(CODACCION, PROCESO, CODSECCIONAL, TIPOACCION, FUENTE, CODCLASIFICACION, DESCRIPCIONPELIGRO, DESCRIPCIONADICIONAL, DETALLESITUACION, CODEDIFICIO, CODCIUDAD, CODSOPORTE1, IDENTIFICACIONCAUSAS, DESCRIPCIONACCION, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, PRIORIDADEJECUCION, FECHAEJECUCION, IDENTIFICACIONSEGUIMIENTO, NOMBRESEGUIMIENTO, FECHASEGUIMIENTO, CODSOPORTE2, EFICACES, ESTADO, ACCIONTOMADA, NUMEROCASO, CODSECCIONALINTERNA, TIPOCASO, IDENTIFICACIONSERVIDOR, FUENTEINTERNA, MEDIO, TRABAJADOR, FECHAINVESTIGACION, ANALISISCAUSAL, TIPOCONTROL, INFORMACIONCONTROL, CONTROLNUEVO, TIPOMEDIDA, DESCRIPCIONTIPOMEDIDA, TIPOPROCESO, TIPOAUDITORIA, NOCONFORMIDAD, TIPOINDICADOR, DESCRIPCIONPELIGROADICIONAL, FECHAREGISTRO, FECHAMODIFICACION, USUARIOREGISTRO, USUARIOMODIFICA, UBICACIONPELIGRO, CONSECUENCIAS, OBSEFICACIA, CODEMPRESA, TIPOINTERNO, IDINTERNO) Values(" + Motor.CrearParam(dcIns, "CODACCION") + ","+ Motor.CrearParam(dcIns, "PROCESO") + ","+ Motor.CrearParam(dcIns, "CODSECCIONAL") + ","+ Motor.CrearParam(dcIns, "TIPOACCION") + ","+ Motor.CrearParam(dcIns, "FUENTE") + ","+ Motor.CrearParam(dcIns, "CODCLASIFICACION") + ","+ Motor.CrearParam(dcIns, "DESCRIPCIONPELIGRO") + ","+ Motor.CrearParam(dcIns, "DESCRIPCIONADICIONAL") + ","+ Motor.CrearParam(dcIns, "DETALLESITUACION") + ","+ Motor.CrearParam(dcIns, "CODEDIFICIO") + ","+ Motor.CrearParam(dcIns, "CODCIUDAD") + ","+ Motor.CrearParam(dcIns, "CODSOPORTE1") + ","+ Motor.CrearParam(dcIns, "IDENTIFICACIONCAUSAS") + ","+ Motor.CrearParam(dcIns, "DESCRIPCIONACCION") + ","+ Motor.CrearParam(dcIns, "IDENTIFICACIONRESPONSABLE") + ","+ Motor.CrearParam(dcIns, "NOMBRERESPONSABLE") + ","+ Motor.CrearParam(dcIns, "PRIORIDADEJECUCION") + ","+ Motor.CrearParam(dcIns, "FECHAEJECUCION") + ","+ Motor.CrearParam(dcIns, "IDENTIFICACIONSEGUIMIENTO") + ","+ Motor.CrearParam(dcIns, "NOMBRESEGUIMIENTO") + ","+ Motor.CrearParam(dcIns, "FECHASEGUIMIENTO") + ","+ Motor.CrearParam(dcIns, "CODSOPORTE2") + ","+ Motor.CrearParam(dcIns, "EFICACES") + ","+ Motor.CrearParam(dcIns, "ESTADO") + ","+ Motor.CrearParam(dcIns, "ACCIONTOMADA") + ","+ Motor.CrearParam(dcIns, "NUMEROCASO") + ","+ Motor.CrearParam(dcIns, "CODSECCIONALINTERNA") + ","+ Motor.CrearParam(dcIns, "TIPOCASO") + ","+ Motor.CrearParam(dcIns, "IDENTIFICACIONSERVIDOR") + ","+ Motor.CrearParam(dcIns, "FUENTEINTERNA") + ","+ Motor.CrearParam(dcIns, "MEDIO") + ","+ Motor.CrearParam(dcIns, "TRABAJADOR") + ","+ Motor.CrearParam(dcIns, "FECHAINVESTIGACION") + ","+ Motor.CrearParam(dcIns, "ANALISISCAUSAL") + ","+ Motor.CrearParam(dcIns, "TIPOCONTROL") + ","+ Motor.CrearParam(dcIns, "INFORMACIONCONTROL") + ","+ Motor.CrearParam(dcIns, "CONTROLNUEVO") + ","+ Motor.CrearParam(dcIns, "TIPOMEDIDA") + ","+ Motor.CrearParam(dcIns, "DESCRIPCIONTIPOMEDIDA") + ","+ Motor.CrearParam(dcIns, "TIPOPROCESO") + ","+ Motor.CrearParam(dcIns, "TIPOAUDITORIA") + ","+ Motor.CrearParam(dcIns, "NOCONFORMIDAD") + ","+ Motor.CrearParam(dcIns, "TIPOINDICADOR") + ","+ Motor.CrearParam(dcIns, "DESCRIPCIONPELIGROADICIONAL") + ","+ Motor.CrearParam(dcIns, "FECHAREGISTRO") + ","+ Motor.CrearParam(dcIns, "FECHAMODIFICACION") + ","+ Motor.CrearParam(dcIns, "USUARIOREGISTRO") + ","+ Motor.CrearParam(dcIns, "USUARIOMODIFICA") + ","+ Motor.CrearParam(dcIns, "UBICACIONPELIGRO") + ","+ Motor.CrearParam(dcIns, "CONSECUENCIAS") + ","+ Motor.CrearParam(dcIns, "OBSEFICACIA") + ","+ Motor.CrearParam(dcIns, "CODEMPRESA") + ","+ Motor.CrearParam(dcIns, "TIPOINTERNO") + ","+ Motor.CrearParam(dcIns, "IDINTERNO") +")";
            // The update sets every column except the registration fields (FECHAREGISTRO,
            // USUARIOREGISTRO) and the ownership fields (CODEMPRESA, TIPOINTERNO, IDINTERNO), so
            // those keep their inserted values; CODACCION is used only in the WHERE clause to pick
            // the row.
            dcUpd.CommandText = "Update ACCIONESPREVENTIVAS_TSS set PROCESO=" + Motor.CrearParam(dcUpd, "PROCESO") + ", CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", TIPOACCION=" + Motor.CrearParam(dcUpd, "TIPOACCION") + ", FUENTE=" + Motor.CrearParam(dcUpd, "FUENTE") + ", CODCLASIFICACION=" + Motor.CrearParam(dcUpd, "CODCLASIFICACION") + ", DESCRIPCIONPELIGRO=" + Motor.CrearParam(dcUpd, "DESCRIPCIONPELIGRO") + ", DESCRIPCIONADICIONAL=" + Motor.CrearParam(dcUpd, "DESCRIPCIONADICIONAL") + ", DETALLESITUACION=" + Motor.CrearParam(dcUpd, "DETALLESITUACION") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODSOPORTE1=" + Motor.CrearParam(dcUpd, "CODSOPORTE1") + ", IDENTIFICACIONCAUSAS=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONCAUSAS") + ", DESCRIPCIONACCION=" + Motor.CrearParam(dcUpd, "DESCRIPCIONACCION") + ", IDENTIFICACIONRESPONSABLE=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONRESPONSABLE") + ", NOMBRERESPONSABLE=" + Motor.CrearParam(dcUpd, "NOMBRERESPONSABLE") + ", PRIORIDADEJECUCION=" + Motor.CrearParam(dcUpd, "PRIORIDADEJECUCION") + ", FECHAEJECUCION=" + Motor.CrearParam(dcUpd, "FECHAEJECUCION") + ", IDENTIFICACIONSEGUIMIENTO=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONSEGUIMIENTO") + ", NOMBRESEGUIMIENTO=" + Motor.CrearParam(dcUpd, "NOMBRESEGUIMIENTO") + ", FECHASEGUIMIENTO=" + Motor.CrearParam(dcUpd, "FECHASEGUIMIENTO") + ", CODSOPORTE2=" + Motor.CrearParam(dcUpd, "CODSOPORTE2") + ", EFICACES=" + Motor.CrearParam(dcUpd, "EFICACES") + ", ESTADO=" + Motor.CrearParam(dcUpd, "ESTADO") + ", ACCIONTOMADA=" + Motor.CrearParam(dcUpd, "ACCIONTOMADA") + ", NUMEROCASO=" + Motor.CrearParam(dcUpd, "NUMEROCASO") + ", CODSECCIONALINTERNA=" + Motor.CrearParam(dcUpd, "CODSECCIONALINTERNA") + ", TIPOCASO=" + Motor.CrearParam(dcUpd, "TIPOCASO") + ", IDENTIFICACIONSERVIDOR=" + Motor.CrearParam(dcUpd, "IDENTIFICACIONSERVIDOR") + ", FUENTEINTERNA=" + Motor.CrearParam(dcUpd, "FUENTEINTERNA") + ", MEDIO=" + Motor.CrearParam(dcUpd, "MEDIO") + ", TRABAJADOR=" + Motor.CrearParam(dcUpd, "TRABAJADOR") + ", FECHAINVESTIGACION=" + Motor.CrearParam(dcUpd, "FECHAINVESTIGACION") + ", ANALISISCAUSAL=" + Motor.CrearParam(dcUpd, "ANALISISCAUSAL") + ", TIPOCONTROL=" + Motor.CrearParam(dcUpd, "TIPOCONTROL") + ", INFORMACIONCONTROL=" + Motor.CrearParam(dcUpd, "INFORMACIONCONTROL") + ", CONTROLNUEVO=" + Motor.CrearParam(dcUpd, "CONTROLNUEVO") + ", TIPOMEDIDA=" + Motor.CrearParam(dcUpd, "TIPOMEDIDA") + ", DESCRIPCIONTIPOMEDIDA=" + Motor.CrearParam(dcUpd, "DESCRIPCIONTIPOMEDIDA") + ", TIPOPROCESO=" + Motor.CrearParam(dcUpd, "TIPOPROCESO") + ", TIPOAUDITORIA=" + Motor.CrearParam(dcUpd, "TIPOAUDITORIA") + ", NOCONFORMIDAD=" + Motor.CrearParam(dcUpd, "NOCONFORMIDAD") + ", TIPOINDICADOR=" + Motor.CrearParam(dcUpd, "TIPOINDICADOR") + ", DESCRIPCIONPELIGROADICIONAL=" + Motor.CrearParam(dcUpd, "DESCRIPCIONPELIGROADICIONAL") + ", FECHAMODIFICACION=" + Motor.CrearParam(dcUpd, "FECHAMODIFICACION") + ", USUARIOMODIFICA=" + Motor.CrearParam(dcUpd, "USUARIOMODIFICA") + ", UBICACIONPELIGRO=" + Motor.CrearParam(dcUpd, "UBICACIONPELIGRO") + ", CONSECUENCIAS=" + Motor.CrearParam(dcUpd, "CONSECUENCIAS") + ", OBSEFICACIA=" + Motor.CrearParam(dcUpd, "OBSEFICACIA") + "  where CODACCION=" + Motor.CrearParam(dcUpd, "CODACCION");
            // Deletes at most the rows whose CODACCION equals the parameter; a key with no row
            // simply affects nothing at the SQL level.
            dcDel.CommandText = "Delete from ACCIONESPREVENTIVAS_TSS  where CODACCION=" + Motor.CrearParam(dcDel, "CODACCION");
            // Reads the full record for one CODACCION; these columns become the shape of the
            // ACCIONESPREVENTIVAS_TSS table that DataSource returns.
            dcSel.CommandText = "Select CODACCION, PROCESO, CODSECCIONAL, TIPOACCION, FUENTE, CODCLASIFICACION, DESCRIPCIONPELIGRO, DESCRIPCIONADICIONAL, DETALLESITUACION, CODEDIFICIO, CODCIUDAD, CODSOPORTE1, IDENTIFICACIONCAUSAS, DESCRIPCIONACCION, IDENTIFICACIONRESPONSABLE, NOMBRERESPONSABLE, PRIORIDADEJECUCION, FECHAEJECUCION, IDENTIFICACIONSEGUIMIENTO, NOMBRESEGUIMIENTO, FECHASEGUIMIENTO, CODSOPORTE2, EFICACES, ESTADO, ACCIONTOMADA, NUMEROCASO, CODSECCIONALINTERNA, TIPOCASO, IDENTIFICACIONSERVIDOR, FUENTEINTERNA, MEDIO, TRABAJADOR, FECHAINVESTIGACION, ANALISISCAUSAL, TIPOCONTROL, INFORMACIONCONTROL, CONTROLNUEVO, TIPOMEDIDA, DESCRIPCIONTIPOMEDIDA, TIPOPROCESO, TIPOAUDITORIA, NOCONFORMIDAD, TIPOINDICADOR, DESCRIPCIONPELIGROADICIONAL, FECHAREGISTRO, FECHAMODIFICACION, USUARIOREGISTRO, USUARIOMODIFICA, UBICACIONPELIGRO, CONSECUENCIAS, OBSEFICACIA, TIPOINTERNO, IDINTERNO from ACCIONESPREVENTIVAS_TSS  where CODACCION=" + Motor.CrearParam(dcSel, "CODACCION");
            

        }
        /// <summary>
        /// Standard dispose pattern: managed objects are disposed only when disposing is true. The
        /// references are set to null on both paths, so any later call on this instance fails
        /// instead of reusing released objects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The connection is disposed before the commands that point to it; each call is
            // independent, so the order here does not matter for correctness.
            if (disposing)

            {
                cnBD.Dispose();
                dsAccionesPreventivas.Dispose(); 
                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();

            }
            // Clearing the references also runs on the finalizer path (disposing false), where the
            // objects are not disposed but are simply released.
            cnBD = null;
             dsAccionesPreventivas = null;

            dcIns = null;
            dcInsDatos = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            dcSelFechas = null;
            dcSelCC = null;

            // Calls the base last so BaseBD can release its own resources after this class is done
            // with Motor.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Inserts one record. It formats every argument into audit text, checks the insert
        /// permission, assigns each parameter, runs the insert and then records the audit.
        /// Registration and modification dates come from the clock, not from the caller.
        /// </summary>
        public void Insertar(object oCODACCION, object oPROCESO, object oCODSECCIONAL, object oTIPOACCION, object oFUENTE, object oCODCLASIFICACION, object oDESCRIPCIONPELIGRO, object oDESCRIPCIONADICIONAL, object oDETALLESITUACION, object oCODEDIFICIO, object oCODCIUDAD, object oCODSOPORTE1, object oIDENTIFICACIONCAUSAS, object oDESCRIPCIONACCION, object oIDENTIFICACIONRESPONSABLE, object oNOMBRERESPONSABLE, object oPRIORIDADEJECUCION, object oFECHAEJECUCION, object oIDENTIFICACIONSEGUIMIENTO, object oNOMBRESEGUIMIENTO, object oFECHASEGUIMIENTO, object oCODSOPORTE2, object oEFICACES, object oESTADO, object oACCIONTOMADA, object oNUMEROCASO, object oCODSECCIONALINTERNA, object oTIPOCASO, object oIDENTIFICACIONSERVIDOR, object oFUENTEINTERNA, object oMEDIO, object oTRABAJADOR, object oFECHAINVESTIGACION, object oANALISISCAUSAL, object oTIPOCONTROL, object oINFORMACIONCONTROL, object oCONTROLNUEVO, object oTIPOMEDIDA, object oDESCRIPCIONTIPOMEDIDA, object oTIPOPROCESO, object oTIPOAUDITORIA, object oNOCONFORMIDAD, object oTIPOINDICADOR, object oDESCRIPCIONPELIGROADICIONAL,  object oUSUARIOREGISTRO, object oUSUARIOMODIFICA, object UBICACIONPELIGRO, object CONSECUENCIAS, object OBSEFICACIA, object CodEmpresa, object TipoInterno, object CodInterno)
        {
            // Builds the audit text as name=value pairs from ToString on each argument. This runs
            // before the permission check, so a null argument throws NullReferenceException before
            // any database work, while DBNull.Value formats as an empty string. Example: CODACCION
            // 7 and PROCESO "A" start the text " CODACCION=7, PROCESO=A".
            string sqlCmd = " CODACCION=" + oCODACCION.ToString() + ", PROCESO=" + oPROCESO.ToString() + ", CODSECCIONAL=" + oCODSECCIONAL.ToString() + ", TIPOACCION=" + oTIPOACCION.ToString() + ", FUENTE=" + oFUENTE.ToString() + ", CODCLASIFICACION=" + oCODCLASIFICACION.ToString() + ", DESCRIPCIONPELIGRO=" + oDESCRIPCIONPELIGRO.ToString() + ", DESCRIPCIONADICIONAL=" + oDESCRIPCIONADICIONAL.ToString() + ", DETALLESITUACION=" + oDETALLESITUACION.ToString() + ", CODEDIFICIO=" + oCODEDIFICIO.ToString() + ", CODCIUDAD=" + oCODCIUDAD.ToString() + ", CODSOPORTE1=" + oCODSOPORTE1.ToString() + ", IDENTIFICACIONCAUSAS=" + oIDENTIFICACIONCAUSAS.ToString() + ", DESCRIPCIONACCION=" + oDESCRIPCIONACCION.ToString() + ", IDENTIFICACIONRESPONSABLE=" + oIDENTIFICACIONRESPONSABLE.ToString() + ", NOMBRERESPONSABLE=" + oNOMBRERESPONSABLE.ToString() + ", PRIORIDADEJECUCION=" + oPRIORIDADEJECUCION.ToString() + ", FECHAEJECUCION=" + oFECHAEJECUCION.ToString() + ", IDENTIFICACIONSEGUIMIENTO=" + oIDENTIFICACIONSEGUIMIENTO.ToString() + ", NOMBRESEGUIMIENTO=" + oNOMBRESEGUIMIENTO.ToString() + ", FECHASEGUIMIENTO=" + oFECHASEGUIMIENTO.ToString() + ", CODSOPORTE2=" + oCODSOPORTE2.ToString() + ", EFICACES=" + oEFICACES.ToString() + ", ESTADO=" + oESTADO.ToString() + ", ACCIONTOMADA=" + oACCIONTOMADA.ToString() + ", NUMEROCASO=" + oNUMEROCASO.ToString() + ", CODSECCIONALINTERNA=" + oCODSECCIONALINTERNA.ToString() + ", TIPOCASO=" + oTIPOCASO.ToString() + ", IDENTIFICACIONSERVIDOR=" + oIDENTIFICACIONSERVIDOR.ToString() + ", FUENTEINTERNA=" + oFUENTEINTERNA.ToString() + ", MEDIO=" + oMEDIO.ToString() + ", TRABAJADOR=" + oTRABAJADOR.ToString() + ", FECHAINVESTIGACION=" + oFECHAINVESTIGACION.ToString() + ", ANALISISCAUSAL=" + oANALISISCAUSAL.ToString() + ", TIPOCONTROL=" + oTIPOCONTROL.ToString() + ", INFORMACIONCONTROL=" + oINFORMACIONCONTROL.ToString() + ", CONTROLNUEVO=" + oCONTROLNUEVO.ToString() + ", TIPOMEDIDA=" + oTIPOMEDIDA.ToString() + ", DESCRIPCIONTIPOMEDIDA=" + oDESCRIPCIONTIPOMEDIDA.ToString() + ", TIPOPROCESO=" + oTIPOPROCESO.ToString() + ", TIPOAUDITORIA=" + oTIPOAUDITORIA.ToString() + ", NOCONFORMIDAD=" + oNOCONFORMIDAD.ToString() + ", TIPOINDICADOR=" + oTIPOINDICADOR.ToString() + ", DESCRIPCIONPELIGROADICIONAL=" + oDESCRIPCIONPELIGROADICIONAL.ToString() + ", USUARIOREGISTRO=" + oUSUARIOREGISTRO.ToString() + ", USUARIOMODIFICA=" + oUSUARIOMODIFICA.ToString() + ", UBICACIONPELIGRO=" + UBICACIONPELIGRO.ToString() + ", CONSECUENCIAS=" + CONSECUENCIAS.ToString() + ", OBSEFICACIA=" + OBSEFICACIA.ToString() + ", CodEmpresa=" + CodEmpresa.ToString() + ", TipoInterno=" + TipoInterno.ToString() + ", CodInterno=" + CodInterno.ToString();
            // Permission check for the insert operation; it runs before any parameter is set or
            // any statement is executed.
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS", "I");
            // Parameter values are assigned by name onto the command prepared in the constructor.
            // Values left from the previous call are overwritten here, one by one, before
            // execution.
            Motor.ValorParam(dcIns,"CODACCION", oCODACCION);
            Motor.ValorParam(dcIns,"PROCESO", oPROCESO);
            Motor.ValorParam(dcIns,"CODSECCIONAL", oCODSECCIONAL);
            Motor.ValorParam(dcIns,"TIPOACCION", oTIPOACCION);
            Motor.ValorParam(dcIns,"FUENTE", oFUENTE);
            Motor.ValorParam(dcIns,"CODCLASIFICACION", oCODCLASIFICACION);
            Motor.ValorParam(dcIns,"DESCRIPCIONPELIGRO", oDESCRIPCIONPELIGRO);
            Motor.ValorParam(dcIns,"DESCRIPCIONADICIONAL", oDESCRIPCIONADICIONAL);
            Motor.ValorParam(dcIns,"DETALLESITUACION", oDETALLESITUACION);
            Motor.ValorParam(dcIns,"CODEDIFICIO", oCODEDIFICIO);
            Motor.ValorParam(dcIns,"CODCIUDAD", oCODCIUDAD);
            Motor.ValorParam(dcIns,"CODSOPORTE1", oCODSOPORTE1);
            Motor.ValorParam(dcIns,"IDENTIFICACIONCAUSAS", oIDENTIFICACIONCAUSAS);
            Motor.ValorParam(dcIns,"DESCRIPCIONACCION", oDESCRIPCIONACCION);
            Motor.ValorParam(dcIns,"IDENTIFICACIONRESPONSABLE", oIDENTIFICACIONRESPONSABLE);
            Motor.ValorParam(dcIns,"NOMBRERESPONSABLE", oNOMBRERESPONSABLE);
            Motor.ValorParam(dcIns,"PRIORIDADEJECUCION", oPRIORIDADEJECUCION);
            Motor.ValorParam(dcIns,"FECHAEJECUCION", oFECHAEJECUCION);
            Motor.ValorParam(dcIns,"IDENTIFICACIONSEGUIMIENTO", oIDENTIFICACIONSEGUIMIENTO);
            Motor.ValorParam(dcIns,"NOMBRESEGUIMIENTO", oNOMBRESEGUIMIENTO);
            Motor.ValorParam(dcIns,"FECHASEGUIMIENTO", oFECHASEGUIMIENTO);
            Motor.ValorParam(dcIns,"CODSOPORTE2", oCODSOPORTE2);
            Motor.ValorParam(dcIns,"EFICACES", oEFICACES);
            Motor.ValorParam(dcIns,"ESTADO", oESTADO);
            Motor.ValorParam(dcIns,"ACCIONTOMADA", oACCIONTOMADA);
            Motor.ValorParam(dcIns,"NUMEROCASO", oNUMEROCASO);
            Motor.ValorParam(dcIns,"CODSECCIONALINTERNA", oCODSECCIONALINTERNA);
            Motor.ValorParam(dcIns,"TIPOCASO", oTIPOCASO);
            Motor.ValorParam(dcIns,"IDENTIFICACIONSERVIDOR", oIDENTIFICACIONSERVIDOR);
            Motor.ValorParam(dcIns,"FUENTEINTERNA", oFUENTEINTERNA);
            Motor.ValorParam(dcIns,"MEDIO", oMEDIO);
            Motor.ValorParam(dcIns,"TRABAJADOR", oTRABAJADOR);
            Motor.ValorParam(dcIns,"FECHAINVESTIGACION", oFECHAINVESTIGACION);
            Motor.ValorParam(dcIns,"ANALISISCAUSAL", oANALISISCAUSAL);
            Motor.ValorParam(dcIns,"TIPOCONTROL", oTIPOCONTROL);
            Motor.ValorParam(dcIns,"INFORMACIONCONTROL", oINFORMACIONCONTROL);
            Motor.ValorParam(dcIns,"CONTROLNUEVO", oCONTROLNUEVO);
            Motor.ValorParam(dcIns,"TIPOMEDIDA", oTIPOMEDIDA);
            Motor.ValorParam(dcIns,"DESCRIPCIONTIPOMEDIDA", oDESCRIPCIONTIPOMEDIDA);
            Motor.ValorParam(dcIns,"TIPOPROCESO", oTIPOPROCESO);
            Motor.ValorParam(dcIns,"TIPOAUDITORIA", oTIPOAUDITORIA);
            Motor.ValorParam(dcIns,"NOCONFORMIDAD", oNOCONFORMIDAD);
            Motor.ValorParam(dcIns,"TIPOINDICADOR", oTIPOINDICADOR);
            Motor.ValorParam(dcIns,"DESCRIPCIONPELIGROADICIONAL", oDESCRIPCIONPELIGROADICIONAL);
            // Both timestamps use DateTime.Now, so they are local server time, and each is read
            // separately rather than taken from one shared instant.
            Motor.ValorParam(dcIns,"FECHAREGISTRO", DateTime.Now);
            Motor.ValorParam(dcIns,"FECHAMODIFICACION", DateTime.Now);
            Motor.ValorParam(dcIns,"USUARIOREGISTRO", oUSUARIOREGISTRO);
            Motor.ValorParam(dcIns,"USUARIOMODIFICA", oUSUARIOMODIFICA);
            Motor.ValorParam(dcIns,"UBICACIONPELIGRO", UBICACIONPELIGRO);
            Motor.ValorParam(dcIns,"CONSECUENCIAS", CONSECUENCIAS);
            Motor.ValorParam(dcIns,"OBSEFICACIA", OBSEFICACIA);
            
            // The last three values tie the record to a company and to an owning item (type plus
            // id); the list loaders later filter on TIPOINTERNO and IDINTERNO.
            Motor.ValorParam(dcIns, "CodEmpresa", CodEmpresa);
            Motor.ValorParam(dcIns, "TIPOINTERNO", TipoInterno);
            Motor.ValorParam(dcIns, "IDINTERNO", CodInterno);
            // Runs the insert. The audit line below is reached only if this call returns normally.
            Motor.EjecutarNoQuery(dcIns);
            // Audit entry for module "SO", entity ACCIONESPREVENTIVAS, operation "I", carrying the
            // text built at the start of the method.
            Motor.Auditoria.Pista("SO", "ACCIONESPREVENTIVAS", "I", sqlCmd);
        }
      
        /// <summary>
        /// Updates the record identified by oCODACCION. It takes no registration-user, company or
        /// owner arguments because the update statement leaves those columns untouched.
        /// </summary>
        public void Actualizar(object oCODACCION, object oPROCESO, object oCODSECCIONAL, object oTIPOACCION, object oFUENTE, object oCODCLASIFICACION, object oDESCRIPCIONPELIGRO, object oDESCRIPCIONADICIONAL, object oDETALLESITUACION, object oCODEDIFICIO, object oCODCIUDAD, object oCODSOPORTE1, object oIDENTIFICACIONCAUSAS, object oDESCRIPCIONACCION, object oIDENTIFICACIONRESPONSABLE, object oNOMBRERESPONSABLE, object oPRIORIDADEJECUCION, object oFECHAEJECUCION, object oIDENTIFICACIONSEGUIMIENTO, object oNOMBRESEGUIMIENTO, object oFECHASEGUIMIENTO, object oCODSOPORTE2, object oEFICACES, object oESTADO, object oACCIONTOMADA, object oNUMEROCASO, object oCODSECCIONALINTERNA, object oTIPOCASO, object oIDENTIFICACIONSERVIDOR, object oFUENTEINTERNA, object oMEDIO, object oTRABAJADOR, object oFECHAINVESTIGACION, object oANALISISCAUSAL, object oTIPOCONTROL, object oINFORMACIONCONTROL, object oCONTROLNUEVO, object oTIPOMEDIDA, object oDESCRIPCIONTIPOMEDIDA, object oTIPOPROCESO, object oTIPOAUDITORIA, object oNOCONFORMIDAD, object oTIPOINDICADOR, object oDESCRIPCIONPELIGROADICIONAL,  object oUSUARIOMODIFICA, object UBICACIONPELIGRO, object CONSECUENCIAS, object OBSEFICACIA)
        {
            // Same audit formatting as in Insertar, minus the fields the update does not change;
            // null arguments throw here before the permission check.
            string sqlCmd = " CODACCION=" + oCODACCION.ToString() + ", PROCESO=" + oPROCESO.ToString() + ", CODSECCIONAL=" + oCODSECCIONAL.ToString() + ", TIPOACCION=" + oTIPOACCION.ToString() + ", FUENTE=" + oFUENTE.ToString() + ", CODCLASIFICACION=" + oCODCLASIFICACION.ToString() + ", DESCRIPCIONPELIGRO=" + oDESCRIPCIONPELIGRO.ToString() + ", DESCRIPCIONADICIONAL=" + oDESCRIPCIONADICIONAL.ToString() + ", DETALLESITUACION=" + oDETALLESITUACION.ToString() + ", CODEDIFICIO=" + oCODEDIFICIO.ToString() + ", CODCIUDAD=" + oCODCIUDAD.ToString() + ", CODSOPORTE1=" + oCODSOPORTE1.ToString() + ", IDENTIFICACIONCAUSAS=" + oIDENTIFICACIONCAUSAS.ToString() + ", DESCRIPCIONACCION=" + oDESCRIPCIONACCION.ToString() + ", IDENTIFICACIONRESPONSABLE=" + oIDENTIFICACIONRESPONSABLE.ToString() + ", NOMBRERESPONSABLE=" + oNOMBRERESPONSABLE.ToString() + ", PRIORIDADEJECUCION=" + oPRIORIDADEJECUCION.ToString() + ", FECHAEJECUCION=" + oFECHAEJECUCION.ToString() + ", IDENTIFICACIONSEGUIMIENTO=" + oIDENTIFICACIONSEGUIMIENTO.ToString() + ", NOMBRESEGUIMIENTO=" + oNOMBRESEGUIMIENTO.ToString() + ", FECHASEGUIMIENTO=" + oFECHASEGUIMIENTO.ToString() + ", CODSOPORTE2=" + oCODSOPORTE2.ToString() + ", EFICACES=" + oEFICACES.ToString() + ", ESTADO=" + oESTADO.ToString() + ", ACCIONTOMADA=" + oACCIONTOMADA.ToString() + ", NUMEROCASO=" + oNUMEROCASO.ToString() + ", CODSECCIONALINTERNA=" + oCODSECCIONALINTERNA.ToString() + ", TIPOCASO=" + oTIPOCASO.ToString() + ", IDENTIFICACIONSERVIDOR=" + oIDENTIFICACIONSERVIDOR.ToString() + ", FUENTEINTERNA=" + oFUENTEINTERNA.ToString() + ", MEDIO=" + oMEDIO.ToString() + ", TRABAJADOR=" + oTRABAJADOR.ToString() + ", FECHAINVESTIGACION=" + oFECHAINVESTIGACION.ToString() + ", ANALISISCAUSAL=" + oANALISISCAUSAL.ToString() + ", TIPOCONTROL=" + oTIPOCONTROL.ToString() + ", INFORMACIONCONTROL=" + oINFORMACIONCONTROL.ToString() + ", CONTROLNUEVO=" + oCONTROLNUEVO.ToString() + ", TIPOMEDIDA=" + oTIPOMEDIDA.ToString() + ", DESCRIPCIONTIPOMEDIDA=" + oDESCRIPCIONTIPOMEDIDA.ToString() + ", TIPOPROCESO=" + oTIPOPROCESO.ToString() + ", TIPOAUDITORIA=" + oTIPOAUDITORIA.ToString() + ", NOCONFORMIDAD=" + oNOCONFORMIDAD.ToString() + ", TIPOINDICADOR=" + oTIPOINDICADOR.ToString() + ", DESCRIPCIONPELIGROADICIONAL=" + oDESCRIPCIONPELIGROADICIONAL.ToString() + ", USUARIOMODIFICA=" + oUSUARIOMODIFICA.ToString() + ", UBICACIONPELIGRO=" + UBICACIONPELIGRO.ToString() + ", CONSECUENCIAS=" + CONSECUENCIAS.ToString() + ", OBSEFICACIA=" + OBSEFICACIA.ToString();
            // Permission check for the update operation, done before any parameter is assigned.
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS", "U");
            Motor.ValorParam(dcUpd,"CODACCION", oCODACCION);
            Motor.ValorParam(dcUpd,"PROCESO", oPROCESO);
            Motor.ValorParam(dcUpd,"CODSECCIONAL", oCODSECCIONAL);
            Motor.ValorParam(dcUpd,"TIPOACCION", oTIPOACCION);
            Motor.ValorParam(dcUpd,"FUENTE", oFUENTE);
            Motor.ValorParam(dcUpd,"CODCLASIFICACION", oCODCLASIFICACION);
            Motor.ValorParam(dcUpd,"DESCRIPCIONPELIGRO", oDESCRIPCIONPELIGRO);
            Motor.ValorParam(dcUpd,"DESCRIPCIONADICIONAL", oDESCRIPCIONADICIONAL);
            Motor.ValorParam(dcUpd,"DETALLESITUACION", oDETALLESITUACION);
            Motor.ValorParam(dcUpd,"CODEDIFICIO", oCODEDIFICIO);
            Motor.ValorParam(dcUpd,"CODCIUDAD", oCODCIUDAD);
            Motor.ValorParam(dcUpd,"CODSOPORTE1", oCODSOPORTE1);
            Motor.ValorParam(dcUpd,"IDENTIFICACIONCAUSAS", oIDENTIFICACIONCAUSAS);
            Motor.ValorParam(dcUpd,"DESCRIPCIONACCION", oDESCRIPCIONACCION);
            Motor.ValorParam(dcUpd,"IDENTIFICACIONRESPONSABLE", oIDENTIFICACIONRESPONSABLE);
            Motor.ValorParam(dcUpd,"NOMBRERESPONSABLE", oNOMBRERESPONSABLE);
            Motor.ValorParam(dcUpd,"PRIORIDADEJECUCION", oPRIORIDADEJECUCION);
            Motor.ValorParam(dcUpd,"FECHAEJECUCION", oFECHAEJECUCION);
            Motor.ValorParam(dcUpd,"IDENTIFICACIONSEGUIMIENTO", oIDENTIFICACIONSEGUIMIENTO);
            Motor.ValorParam(dcUpd,"NOMBRESEGUIMIENTO", oNOMBRESEGUIMIENTO);
            Motor.ValorParam(dcUpd,"FECHASEGUIMIENTO", oFECHASEGUIMIENTO);
            Motor.ValorParam(dcUpd,"CODSOPORTE2", oCODSOPORTE2);
            Motor.ValorParam(dcUpd,"EFICACES", oEFICACES);
            Motor.ValorParam(dcUpd,"ESTADO", oESTADO);
            Motor.ValorParam(dcUpd,"ACCIONTOMADA", oACCIONTOMADA);
            Motor.ValorParam(dcUpd,"NUMEROCASO", oNUMEROCASO);
            Motor.ValorParam(dcUpd,"CODSECCIONALINTERNA", oCODSECCIONALINTERNA);
            Motor.ValorParam(dcUpd,"TIPOCASO", oTIPOCASO);
            Motor.ValorParam(dcUpd,"IDENTIFICACIONSERVIDOR", oIDENTIFICACIONSERVIDOR);
            Motor.ValorParam(dcUpd,"FUENTEINTERNA", oFUENTEINTERNA);
            Motor.ValorParam(dcUpd,"MEDIO", oMEDIO);
            Motor.ValorParam(dcUpd,"TRABAJADOR", oTRABAJADOR);
            Motor.ValorParam(dcUpd,"FECHAINVESTIGACION", oFECHAINVESTIGACION);
            Motor.ValorParam(dcUpd,"ANALISISCAUSAL", oANALISISCAUSAL);
            Motor.ValorParam(dcUpd,"TIPOCONTROL", oTIPOCONTROL);
            Motor.ValorParam(dcUpd,"INFORMACIONCONTROL", oINFORMACIONCONTROL);
            Motor.ValorParam(dcUpd,"CONTROLNUEVO", oCONTROLNUEVO);
            Motor.ValorParam(dcUpd,"TIPOMEDIDA", oTIPOMEDIDA);
            Motor.ValorParam(dcUpd,"DESCRIPCIONTIPOMEDIDA", oDESCRIPCIONTIPOMEDIDA);
            Motor.ValorParam(dcUpd,"TIPOPROCESO", oTIPOPROCESO);
            Motor.ValorParam(dcUpd,"TIPOAUDITORIA", oTIPOAUDITORIA);
            Motor.ValorParam(dcUpd,"NOCONFORMIDAD", oNOCONFORMIDAD);
            Motor.ValorParam(dcUpd,"TIPOINDICADOR", oTIPOINDICADOR);
            Motor.ValorParam(dcUpd,"DESCRIPCIONPELIGROADICIONAL", oDESCRIPCIONPELIGROADICIONAL);
            // The modification date is always the current local time; callers cannot supply their
            // own value.
            Motor.ValorParam(dcUpd,"FECHAMODIFICACION", DateTime.Now);
            Motor.ValorParam(dcUpd,"USUARIOMODIFICA", oUSUARIOMODIFICA);
            Motor.ValorParam(dcUpd,"UBICACIONPELIGRO", UBICACIONPELIGRO);
            Motor.ValorParam(dcUpd,"CONSECUENCIAS", CONSECUENCIAS);
            Motor.ValorParam(dcUpd,"OBSEFICACIA", OBSEFICACIA);
            // Runs the update. A CODACCION that matches no row changes nothing at the SQL level,
            // and the audit entry is still written afterwards.
            Motor.EjecutarNoQuery(dcUpd);
            // Audit entry with operation "U", written only after the update call has returned.
            Motor.Auditoria.Pista("SO", "ACCIONESPREVENTIVAS", "U", sqlCmd);
        }
        
        /// <summary>
        /// Loads one record by key into the ACCIONESPREVENTIVAS_TSS table of the owned dataset,
        /// where DataSource then reads it.
        /// </summary>
        public void Seleccionar(decimal CodAccion)
        {
            string sqlCmd = " CodAccion=" + CodAccion.ToString();
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS", "S");
            // Sets the key on dcSel, which daDatos wraps, so the fill below uses this value.
            Motor.ValorParam(dcSel, "CodAccion", CodAccion);
            // Fills the named table through daDatos. A key with no match leaves no row for this
            // load, which callers see through DataSource.
            Motor.CargarDatos(dsAccionesPreventivas, daDatos, "ACCIONESPREVENTIVAS_TSS");
            Motor.Auditoria.Pista("SO", "ACCIONESPREVENTIVAS", "S", sqlCmd);
        }
        /// <summary>
        /// Deletes one record by key after checking the delete permission, then writes an audit
        /// entry with operation "D".
        /// </summary>
        public void Borrar(decimal CodAccion)
        {
            string sqlCmd = " CodAccion=" + CodAccion.ToString();
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS", "D");
            Motor.ValorParam(dcDel, "CODACCION", CodAccion);
            // Runs the delete. The audit line after it is reached only if this call returns
            // normally.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "ACCIONESPREVENTIVAS", "D", sqlCmd);
        }

        /// <summary>
        /// Builds, without running, a command whose text is a chain of " AND ..." conditions for
        /// each non-empty filter. A filter whose ToString is empty, including DBNull.Value, is
        /// skipped; a null argument throws.
        /// </summary>
        public IDbCommand CargarFiltro(object Proceso, object TipoAccion, object Fuente, object CodEmpresa)
        {
            // The new command starts with empty text, so the result holds only condition
            // fragments. Example: Proceso "x" with the rest empty yields " AND " followed by
            // whatever DividirParaLike returns for "x" and "Proceso".
            IDbCommand cmmFiltro = Motor.CrearCommand(cnBD);
            {

                // DividirParaLike receives the command, so any parameters it needs for the LIKE
                // condition go onto this same command.
                if (Proceso.ToString() != "")
                    cmmFiltro.CommandText = cmmFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Proceso.ToString(), "Proceso", cmmFiltro);

                if (TipoAccion.ToString() != "")
                    cmmFiltro.CommandText = cmmFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(TipoAccion.ToString(), "TipoAccion", cmmFiltro);

                if (Fuente.ToString() != "")
                    cmmFiltro.CommandText = cmmFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Fuente.ToString(), "Fuente", cmmFiltro);
                // The company filter is an equality test with a parameter whose value is passed as
                // a string.
                if (CodEmpresa.ToString() != "")
                    cmmFiltro.CommandText = cmmFiltro.CommandText + " AND CodEmpresa = " + Motor.CrearParam(cmmFiltro, "CodEmpresa", CodEmpresa.ToString());

                // The caller receives the command and is responsible for combining its text with a
                // query and for disposing it.
                return cmmFiltro;
            }
        }

        /// <summary>
        /// Returns the "Filtro" table of the public dsFiltro field; reading it while dsFiltro is
        /// null throws.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }


        /// <summary>
        /// Returns the table filled by Seleccionar; it reflects whatever the last Seleccionar call
        /// loaded.
        /// </summary>
        public DataTable DataSource
        {
            get { return dsAccionesPreventivas.Tables["ACCIONESPREVENTIVAS_TSS"]; }
        }
        /// <summary>
        /// Reads one value from the table through Motor.LeerEscalar and casts it to string; the
        /// cast throws InvalidCastException if the scalar is a non-null value of another type.
        /// </summary>
        public string Documento(decimal CodDocumento)
        {
            String QrySQL = "Select Nombre From ACCIONESPREVENTIVAS_TSS where CodDocumento=" + CodDocumento.ToString();
            // The second argument to LeerEscalar is "", passed together with the query text.
            string xDocumento = (string)Motor.LeerEscalar(QrySQL, "");
            return xDocumento;
        }

        /// <summary>
        /// Lists the actions of one owning item, with hazard descriptions joined in, into the
        /// ACCIONESPREVENTIVAS_TSSFUNC table. It reuses dcSelFechas and rebuilds its text on every
        /// call. Unlike the single-record methods, it writes no audit entry and checks permission
        /// under the name ACCIONESPREVENTIVAS_TSS.
        /// </summary>
        public void CargarListaFuncionalides(decimal oCodGrupo, string TipoInterno)
        {
  
            // Permission check for the list read, done before the command is rebuilt.
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS_TSS", "S");
            // Clears parameters from the previous call first. Otherwise a TIPOINTERNO parameter
            // from an earlier load would remain on the reused command alongside the new one.
            dcSelFechas.Parameters.Clear();
            // Two LEFT JOINs to the same classification table resolve the text codes in
            // CODCLASIFICACION and DESCRIPCIONPELIGRO. The join key is the classification id cast
            // to VARCHAR(10), and COALESCE turns a missing match into '', so actions without a
            // match still appear with empty PELIGRO and DESCPELIGRO.
            dcSelFechas.CommandText = @"SELECT t1.CODACCION, t1.TIPOACCION, t1.FUENTE, t1.FECHAREGISTRO, t1.FECHAMODIFICACION, t1.ESTADO, COALESCE(t2.VALOR, '') PELIGRO, COALESCE(T3.VALOR,'') DESCPELIGRO, t1.TIPOINTERNO from  ACCIONESPREVENTIVAS_TSS t1
				LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t2 ON (COALESCE(t1.CODCLASIFICACION,'') = CAST(t2.CODCLASIFICACION AS VARCHAR(10)))
				LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t3 ON (COALESCE(t1.DESCRIPCIONPELIGRO,'') = CAST(t3.CODCLASIFICACION AS VARCHAR(10)))
                where t1.IDINTERNO = " + oCodGrupo.ToString() + " ";
            // The group name "AnalisisVulnerabilidad" expands to three sub-types; any other value
            // is compared exactly.
            if(TipoInterno == "AnalisisVulnerabilidad")
            {
                dcSelFechas.CommandText += " AND t1.TIPOINTERNO IN ('AnalisisVulnerabilidadPersonas', 'AnalisisVulnerabilidadRecursos', 'AnalisisVulnerabilidadSistemas')";
            }
            else
            {
                // A null TipoInterno becomes an empty string, so it matches only rows whose
                // TIPOINTERNO is an empty string.
                dcSelFechas.CommandText += " AND t1.TIPOINTERNO = " + Motor.CrearParam(dcSelFechas, "TIPOINTERNO", TipoInterno ?? "");
            }

            // Fills through daDatosFecha, which wraps dcSelFechas, so the text just built is what
            // runs.
            Motor.CargarDatos( dsAccionesPreventivas, daDatosFecha, "ACCIONESPREVENTIVAS_TSSFUNC");
        }



        /// <summary>
        /// Lighter version of CargarListaFuncionalides. It has no hazard joins and takes an int id
        /// bound as a parameter. It fills the same ACCIONESPREVENTIVAS_TSSFUNC table, so the
        /// table's columns depend on which loader ran last.
        /// </summary>
        public void CargarListaFuncionalides2(int oCodGrupo, string TipoInterno)
        {
            Motor.Seguridad.Permiso("ACCIONESPREVENTIVAS_TSS", "S");
            dcSelFechas.Parameters.Clear();
            // Only the base columns are selected, so PELIGRO and DESCPELIGRO are absent from
            // results loaded this way.
            dcSelFechas.CommandText = @"SELECT t1.CODACCION, t1.TIPOACCION, t1.FUENTE, t1.FECHAREGISTRO, t1.FECHAMODIFICACION, t1.ESTADO, t1.TIPOINTERNO from  ACCIONESPREVENTIVAS_TSS t1
                where t1.IDINTERNO = " + Motor.CrearParam(dcSelFechas, "IDINTERNO", oCodGrupo) + " ";
            // This group list includes a fourth sub-type, AnalisisVulnerabilidadAmenazas, which
            // the other loader does not include, so the two loaders can return different rows for
            // the same item.
            if (TipoInterno == "AnalisisVulnerabilidad")
            {
                dcSelFechas.CommandText += " AND t1.TIPOINTERNO IN ('AnalisisVulnerabilidadPersonas', 'AnalisisVulnerabilidadRecursos', 'AnalisisVulnerabilidadSistemas', 'AnalisisVulnerabilidadAmenazas')";
            }
            else
            {
                dcSelFechas.CommandText += " AND t1.TIPOINTERNO = " + Motor.CrearParam(dcSelFechas, "TIPOINTERNO", TipoInterno ?? "");
            }

            // Same target table and adapter as the other loader; it runs the text just rebuilt on
            // dcSelFechas.
            Motor.CargarDatos(dsAccionesPreventivas, daDatosFecha, "ACCIONESPREVENTIVAS_TSSFUNC");
        }
        /// <summary>
        /// Exposes the list table filled by either CargarListaFuncionalides method; it holds
        /// whatever the most recent list load placed there.
        /// </summary>
        public DataTable DataSourceACPMFuncionalidad
        {
            get { return dsAccionesPreventivas.Tables["ACCIONESPREVENTIVAS_TSSFUNC"]; }
        }
    }
}
