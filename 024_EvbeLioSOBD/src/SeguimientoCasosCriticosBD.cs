/*
 * Gives data access to the VIGILANCIAEPIDEMIOCASOS_TSS table. The constructor creates one shared
 * connection and builds the parameterized insert, update, delete and single-row select texts once,
 * so the public methods only bind values and run them. Insertar, Actualizar, Seleccionar and
 * Borrar all follow the same order: build an audit description, call Motor.Seguridad.Permiso with
 * an operation letter, bind parameters by name, execute through the Motor, then record
 * Motor.Auditoria.Pista with the same letter. Seleccionar fills dsPrincipal, which callers read
 * through DataSource. CargarFiltro instead returns a new command that holds only optional AND
 * conditions.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
   /// <summary>
   /// Builds on BaseBD, which supplies the Motor used here for connections, commands, parameters,
   /// permission checks and audit records.
   /// </summary>
   public class SeguimientoCasosCriticosBD:
   BaseBD
   {
       /// <summary>
       /// Typed dataset that Seleccionar fills and DataSource exposes; it is created once, so every
       /// Seleccionar call writes into the same instance.
       /// </summary>
       SeguimientoCasosCriticosDs dsPrincipal;
       /// <summary>
       /// Each of these commands is bound to cnBD and reused on every call, with only its parameter
       /// values changing between runs.
       /// </summary>
       IDbCommand dcIns;
       IDbCommand dcInsDatos;
       IDbCommand dcUpd;
       IDbCommand dcDel;
       IDbCommand dcSel;
       IDbCommand dcSelFechas;
       IDbCommand dcSelCC;
       IDbCommand dcSelGeneral;
       IDbCommand dcSelFiltro;
       /// <summary>
       /// The one connection shared by every command in this class, including the commands
       /// CargarFiltro creates.
       /// </summary>
       IDbConnection cnBD;
       /// <summary>
       /// Adapter over dcSel; Seleccionar passes it to Motor.CargarDatos to fill dsPrincipal.
       /// </summary>
       IDbDataAdapter daDatos;
       IDbDataAdapter daDatosFecha;
       IDbDataAdapter daDatosCC;
       IDbDataAdapter daFiltro;
       IDbDataAdapter daSelGeneral;
       /// <summary>
       /// Public and not assigned anywhere in this class, so a caller must set it before
       /// DataSourceFiltro is read.
       /// </summary>
       public DataSet dsFiltro;
        /// <summary>
        /// Passes MotorBD to BaseBD first, because every later step here uses the Motor that the
        /// base exposes.
        /// </summary>
        public SeguimientoCasosCriticosBD(Motor MotorBD):
            base(MotorBD)
        {
            // Created before the commands so that Seleccionar always has a target dataset, even if
            // it runs before anything else.
            dsPrincipal = new SeguimientoCasosCriticosDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsDatos = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcSelFechas = Motor.CrearCommand(cnBD);
            dcSelCC         = Motor.CrearCommand( cnBD ); 
            dcSelGeneral = Motor.CrearCommand(cnBD);
            // Each adapter wraps the select command passed to it, so binding a value on that
            // command changes what the adapter loads.
            daDatos = Motor.CrearDataAdapter(dcSel);
            daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
            daDatosCC      = Motor.CrearDataAdapter( dcSelCC );
            daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
            // Each CrearParam call registers a parameter on dcIns and returns the placeholder text
            // spliced in its place. Each column in the list gets a placeholder at the same
            // position in VALUES. CODREGISTRO is written from the caller's value, so this
            // statement does not create the key itself.
            dcIns.CommandText = ("Insert into VIGILANCIAEPIDEMIOCASOS_TSS(CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, ESTADOLABORAL, TIPOEVENTO, CODCIE10, FECHADESDE, FECHAHASTA, CALIFICACIONEPS, FECHACALEPS, CONCEPTOEPS, CALIFICACIONARL, FECHACALARL, PCLARL, FECHAPCLARL, CONCEPTOARL, PCLAFP, FECHAPCLAFP, CALIFICACIONREGIONAL, FECHACALREGIONAL, PCLREGIONAL, FECHAPCLREGIONAL, CALIFICACIONNACIONAL, FECHACALNACIONAL, PCLNACIONAL, FECHAPCLNACIONAL, PAGOINDEMNIZACION, FECHAPAGOINDEMNIZACION, TRAMITEAFP, FECHATRAMITEAFP, ESTADOACTUALTRAAFP, RECOMEDICA, RECOMODTAREAS, MODIFICATAREA, OBSERVACIONES, GESTION, ACUERDOEPS, ACUERDOARL, ACUERDOAFP, ACUERDOREGIONAL, ACUERDONACIONAL, DIASINCAPACIDAD) values(" 
 + Motor.CrearParam(dcIns, "CODREGISTRO") + "," 
 + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," 
 + Motor.CrearParam(dcIns, "CODCIUDAD") + "," 
 + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," 
 + Motor.CrearParam(dcIns, "CODEMPLEADO") + "," 
 + Motor.CrearParam(dcIns, "ESTADOLABORAL") + "," 
 + Motor.CrearParam(dcIns, "TIPOEVENTO") + "," 
 + Motor.CrearParam(dcIns, "CODCIE10") + "," 
 + Motor.CrearParam(dcIns, "FECHADESDE") + "," 
 + Motor.CrearParam(dcIns, "FECHAHASTA") + "," 
 + Motor.CrearParam(dcIns, "CALIFICACIONEPS") + "," 
 + Motor.CrearParam(dcIns, "FECHACALEPS") + "," 
 + Motor.CrearParam(dcIns, "CONCEPTOEPS") + "," 
 + Motor.CrearParam(dcIns, "CALIFICACIONARL") + "," 
 + Motor.CrearParam(dcIns, "FECHACALARL") + "," 
 + Motor.CrearParam(dcIns, "PCLARL") + "," 
 + Motor.CrearParam(dcIns, "FECHAPCLARL") + "," 
 + Motor.CrearParam(dcIns, "CONCEPTOARL") + "," 
 + Motor.CrearParam(dcIns, "PCLAFP") + "," 
 + Motor.CrearParam(dcIns, "FECHAPCLAFP") + "," 
 + Motor.CrearParam(dcIns, "CALIFICACIONREGIONAL") + "," 
 + Motor.CrearParam(dcIns, "FECHACALREGIONAL") + "," 
 + Motor.CrearParam(dcIns, "PCLREGIONAL") + "," 
 + Motor.CrearParam(dcIns, "FECHAPCLREGIONAL") + "," 
 + Motor.CrearParam(dcIns, "CALIFICACIONNACIONAL") + "," 
 + Motor.CrearParam(dcIns, "FECHACALNACIONAL") + "," 
 + Motor.CrearParam(dcIns, "PCLNACIONAL") + "," 
 + Motor.CrearParam(dcIns, "FECHAPCLNACIONAL") + "," 
 + Motor.CrearParam(dcIns, "PAGOINDEMNIZACION") + "," 
 + Motor.CrearParam(dcIns, "FECHAPAGOINDEMNIZACION") + "," 
 + Motor.CrearParam(dcIns, "TRAMITEAFP") + "," 
 + Motor.CrearParam(dcIns, "FECHATRAMITEAFP") + "," 
 + Motor.CrearParam(dcIns, "ESTADOACTUALTRAAFP") + "," 
 + Motor.CrearParam(dcIns, "RECOMEDICA") + "," 
 + Motor.CrearParam(dcIns, "RECOMODTAREAS") + "," 
 + Motor.CrearParam(dcIns, "MODIFICATAREA") + "," 
 + Motor.CrearParam(dcIns, "OBSERVACIONES") + "," 
 + Motor.CrearParam(dcIns, "GESTION") + "," 
 + Motor.CrearParam(dcIns, "ACUERDOEPS") + "," 
 + Motor.CrearParam(dcIns, "ACUERDOARL") + "," 
 + Motor.CrearParam(dcIns, "ACUERDOAFP") + "," 
 + Motor.CrearParam(dcIns, "ACUERDOREGIONAL") + "," 
 + Motor.CrearParam(dcIns, "ACUERDONACIONAL") + "," 
 + Motor.CrearParam(dcIns, "DIASINCAPACIDAD") + ")");
            // Overwrites every listed column for the row whose CODREGISTRO matches, so callers
            // must pass current values for the fields they mean to keep. CODREGISTRO is created
            // last because it sits in the WHERE clause after all the SET placeholders. An UPDATE
            // that matches no row changes nothing.
            dcUpd.CommandText = ("Update VIGILANCIAEPIDEMIOCASOS_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", CODEMPLEADO=" + Motor.CrearParam(dcUpd, "CODEMPLEADO") + ", ESTADOLABORAL=" + Motor.CrearParam(dcUpd, "ESTADOLABORAL") + ", TIPOEVENTO=" + Motor.CrearParam(dcUpd, "TIPOEVENTO") + ", CODCIE10=" + Motor.CrearParam(dcUpd, "CODCIE10") + ", FECHADESDE=" + Motor.CrearParam(dcUpd, "FECHADESDE") + ", FECHAHASTA=" + Motor.CrearParam(dcUpd, "FECHAHASTA") + ", CALIFICACIONEPS=" + Motor.CrearParam(dcUpd, "CALIFICACIONEPS") + ", FECHACALEPS=" + Motor.CrearParam(dcUpd, "FECHACALEPS") + ", CONCEPTOEPS=" + Motor.CrearParam(dcUpd, "CONCEPTOEPS") + ", CALIFICACIONARL=" + Motor.CrearParam(dcUpd, "CALIFICACIONARL") + ", FECHACALARL=" + Motor.CrearParam(dcUpd, "FECHACALARL") + ", PCLARL=" + Motor.CrearParam(dcUpd, "PCLARL") + ", FECHAPCLARL=" + Motor.CrearParam(dcUpd, "FECHAPCLARL") + ", CONCEPTOARL=" + Motor.CrearParam(dcUpd, "CONCEPTOARL") + ", PCLAFP=" + Motor.CrearParam(dcUpd, "PCLAFP") + ", FECHAPCLAFP=" + Motor.CrearParam(dcUpd, "FECHAPCLAFP") + ", CALIFICACIONREGIONAL=" + Motor.CrearParam(dcUpd, "CALIFICACIONREGIONAL") + ", FECHACALREGIONAL=" + Motor.CrearParam(dcUpd, "FECHACALREGIONAL") + ", PCLREGIONAL=" + Motor.CrearParam(dcUpd, "PCLREGIONAL") + ", FECHAPCLREGIONAL=" + Motor.CrearParam(dcUpd, "FECHAPCLREGIONAL") + ", CALIFICACIONNACIONAL=" + Motor.CrearParam(dcUpd, "CALIFICACIONNACIONAL") + ", FECHACALNACIONAL=" + Motor.CrearParam(dcUpd, "FECHACALNACIONAL") + ", PCLNACIONAL=" + Motor.CrearParam(dcUpd, "PCLNACIONAL") + ", FECHAPCLNACIONAL=" + Motor.CrearParam(dcUpd, "FECHAPCLNACIONAL") + ", PAGOINDEMNIZACION=" + Motor.CrearParam(dcUpd, "PAGOINDEMNIZACION") + ", FECHAPAGOINDEMNIZACION=" + Motor.CrearParam(dcUpd, "FECHAPAGOINDEMNIZACION") + ", TRAMITEAFP=" + Motor.CrearParam(dcUpd, "TRAMITEAFP") + ", FECHATRAMITEAFP=" + Motor.CrearParam(dcUpd, "FECHATRAMITEAFP") + ", ESTADOACTUALTRAAFP=" + Motor.CrearParam(dcUpd, "ESTADOACTUALTRAAFP") + ", RECOMEDICA=" + Motor.CrearParam(dcUpd, "RECOMEDICA") + ", RECOMODTAREAS=" + Motor.CrearParam(dcUpd, "RECOMODTAREAS") + ", MODIFICATAREA=" + Motor.CrearParam(dcUpd, "MODIFICATAREA") + ", OBSERVACIONES=" + Motor.CrearParam(dcUpd, "OBSERVACIONES") + ", GESTION=" + Motor.CrearParam(dcUpd, "GESTION") + ",  ACUERDOEPS=" + Motor.CrearParam(dcUpd, "ACUERDOEPS") + ",  ACUERDOARL=" + Motor.CrearParam(dcUpd, "ACUERDOARL") + ",  ACUERDOAFP=" + Motor.CrearParam(dcUpd, "ACUERDOAFP") + ",  ACUERDOREGIONAL=" + Motor.CrearParam(dcUpd, "ACUERDOREGIONAL") + ",  ACUERDONACIONAL=" + Motor.CrearParam(dcUpd, "ACUERDONACIONAL") + ",  DIASINCAPACIDAD=" + Motor.CrearParam(dcUpd, "DIASINCAPACIDAD") + "  where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO") + "");
            // Removes the single row identified by CODREGISTRO; the key parameter is the only
            // value Borrar binds.
            dcDel.CommandText = ("Delete from VIGILANCIAEPIDEMIOCASOS_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO") + "");
            // Reads the full column list for one CODREGISTRO; daDatos runs this text when
            // Seleccionar loads data.
            dcSel.CommandText = ("Select CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, ESTADOLABORAL, TIPOEVENTO, CODCIE10, FECHADESDE, FECHAHASTA, CALIFICACIONEPS, FECHACALEPS, CONCEPTOEPS, CALIFICACIONARL, FECHACALARL, PCLARL, FECHAPCLARL, CONCEPTOARL, PCLAFP, FECHAPCLAFP, CALIFICACIONREGIONAL, FECHACALREGIONAL, PCLREGIONAL, FECHAPCLREGIONAL, CALIFICACIONNACIONAL, FECHACALNACIONAL, PCLNACIONAL, FECHAPCLNACIONAL, PAGOINDEMNIZACION, FECHAPAGOINDEMNIZACION, TRAMITEAFP, FECHATRAMITEAFP, ESTADOACTUALTRAAFP, RECOMEDICA, RECOMODTAREAS, MODIFICATAREA, OBSERVACIONES, GESTION, ACUERDOEPS, ACUERDOARL, ACUERDOAFP, ACUERDOREGIONAL, ACUERDONACIONAL, DIASINCAPACIDAD from VIGILANCIAEPIDEMIOCASOS_TSS  where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO") + "");
        }

        /// <summary>
        /// Standard dispose pattern: managed objects are released only when disposing is true,
        /// while the references are cleared on either path before the base class runs its own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
         {
             // Runs only on an explicit Dispose, not from a finalizer, so the other managed
             // objects here are still valid to release.
             if(disposing)
             {
                 cnBD.Dispose();
                 dsPrincipal.Dispose();
                 dcIns.Dispose();
                 dcInsDatos.Dispose();
                 dcUpd.Dispose();
                 dcDel.Dispose();
                 dcSel.Dispose();
                 dcSelFechas.Dispose();
                 dcSelCC.Dispose();
             }
             // Clearing the fields drops the references even when disposing is false, so later use
             // fails on null rather than on a released object.
             cnBD = null;
             dsPrincipal = null;
             dcIns = null;
             dcInsDatos = null;
             dcUpd = null;
             dcDel = null;
             dcSel = null;
             dcSelFechas = null;
             dcSelCC = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Adds one row. Every argument is an Object so that it can pass straight to ValorParam;
        /// the argument order mirrors the column order of the insert text.
        /// </summary>
        public void Insertar(Object CODREGISTRO, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object CODEMPLEADO, Object ESTADOLABORAL, Object TIPOEVENTO, Object CODCIE10, Object FECHADESDE, Object FECHAHASTA, Object CALIFICACIONEPS, Object FECHACALEPS, Object CONCEPTOEPS, Object CALIFICACIONARL, Object FECHACALARL, Object PCLARL, Object FECHAPCLARL, Object CONCEPTOARL, Object PCLAFP, Object FECHAPCLAFP, Object CALIFICACIONREGIONAL, Object FECHACALREGIONAL, Object PCLREGIONAL, Object FECHAPCLREGIONAL, Object CALIFICACIONNACIONAL, Object FECHACALNACIONAL, Object PCLNACIONAL, Object FECHAPCLNACIONAL, Object PAGOINDEMNIZACION, Object FECHAPAGOINDEMNIZACION, Object TRAMITEAFP, Object FECHATRAMITEAFP, Object ESTADOACTUALTRAAFP, Object RECOMEDICA, Object RECOMODTAREAS, Object MODIFICATAREA, Object OBSERVACIONES, Object GESTION, Object ACUERDOEPS, Object ACUERDOARL, Object ACUERDOAFP, Object ACUERDOREGIONAL, Object ACUERDONACIONAL, Object DIASINCAPACIDAD)
        {
            // C# string concatenation turns a null argument into empty text. For example,
            // CODREGISTRO 7 with a null CODSECCIONAL gives " CODREGISTRO=7 CODSECCIONAL= ..." in
            // the audit text.
            String descripcion = " CODREGISTRO=" + CODREGISTRO + " CODSECCIONAL=" + CODSECCIONAL + " CODCIUDAD=" + CODCIUDAD + " CODEDIFICIO=" + CODEDIFICIO + " CODEMPLEADO=" + CODEMPLEADO + " ESTADOLABORAL=" + ESTADOLABORAL + " TIPOEVENTO=" + TIPOEVENTO + " CODCIE10=" + CODCIE10 + " FECHADESDE=" + FECHADESDE + " FECHAHASTA=" + FECHAHASTA + " CALIFICACIONEPS=" + CALIFICACIONEPS + " FECHACALEPS=" + FECHACALEPS + " CONCEPTOEPS=" + CONCEPTOEPS + " CALIFICACIONARL=" + CALIFICACIONARL + " FECHACALARL=" + FECHACALARL + " PCLARL=" + PCLARL + " FECHAPCLARL=" + FECHAPCLARL + " CONCEPTOARL=" + CONCEPTOARL + " PCLAFP=" + PCLAFP + " FECHAPCLAFP=" + FECHAPCLAFP + " CALIFICACIONREGIONAL=" + CALIFICACIONREGIONAL + " FECHACALREGIONAL=" + FECHACALREGIONAL + " PCLREGIONAL=" + PCLREGIONAL + " FECHAPCLREGIONAL=" + FECHAPCLREGIONAL + " CALIFICACIONNACIONAL=" + CALIFICACIONNACIONAL + " FECHACALNACIONAL=" + FECHACALNACIONAL + " PCLNACIONAL=" + PCLNACIONAL + " FECHAPCLNACIONAL=" + FECHAPCLNACIONAL + " PAGOINDEMNIZACION=" + PAGOINDEMNIZACION + " FECHAPAGOINDEMNIZACION=" + FECHAPAGOINDEMNIZACION + " TRAMITEAFP=" + TRAMITEAFP + " ESTADOACTUALTRAAFP=" + ESTADOACTUALTRAAFP + " RECOMEDICA=" + RECOMEDICA + " RECOMODTAREAS=" + RECOMODTAREAS + " MODIFICATAREA=" + MODIFICATAREA + " OBSERVACIONES=" + OBSERVACIONES + " GESTION=" + GESTION + " ACUERDOEPS=" + ACUERDOEPS + " ACUERDOARL=" + ACUERDOARL + " ACUERDOAFP=" + ACUERDOAFP + " ACUERDOREGIONAL=" + ACUERDOREGIONAL + " ACUERDONACIONAL=" + ACUERDONACIONAL + " DIASINCAPACIDAD=" + DIASINCAPACIDAD;
            // Checks the "I" permission before any parameter is bound or any SQL is sent.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOCASOS_TSS", "I");
            // Binds by name to the parameters CrearParam registered in the constructor, so each
            // name here must match one used there.
            Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
            Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcIns, "CODEMPLEADO", CODEMPLEADO);
            Motor.ValorParam(dcIns, "ESTADOLABORAL", ESTADOLABORAL);
            Motor.ValorParam(dcIns, "TIPOEVENTO", TIPOEVENTO);
            Motor.ValorParam(dcIns, "CODCIE10", CODCIE10);
            Motor.ValorParam(dcIns, "FECHADESDE", FECHADESDE);
            Motor.ValorParam(dcIns, "FECHAHASTA", FECHAHASTA);
            Motor.ValorParam(dcIns, "CALIFICACIONEPS", CALIFICACIONEPS);
            Motor.ValorParam(dcIns, "FECHACALEPS", FECHACALEPS);
            Motor.ValorParam(dcIns, "CONCEPTOEPS", CONCEPTOEPS);
            Motor.ValorParam(dcIns, "CALIFICACIONARL", CALIFICACIONARL);
            Motor.ValorParam(dcIns, "FECHACALARL", FECHACALARL);
            Motor.ValorParam(dcIns, "PCLARL", PCLARL);
            Motor.ValorParam(dcIns, "FECHAPCLARL", FECHAPCLARL);
            Motor.ValorParam(dcIns, "CONCEPTOARL", CONCEPTOARL);
            Motor.ValorParam(dcIns, "PCLAFP", PCLAFP);
            Motor.ValorParam(dcIns, "FECHAPCLAFP", FECHAPCLAFP);
            Motor.ValorParam(dcIns, "CALIFICACIONREGIONAL", CALIFICACIONREGIONAL);
            Motor.ValorParam(dcIns, "FECHACALREGIONAL", FECHACALREGIONAL);
            Motor.ValorParam(dcIns, "PCLREGIONAL", PCLREGIONAL);
            Motor.ValorParam(dcIns, "FECHAPCLREGIONAL", FECHAPCLREGIONAL);
            Motor.ValorParam(dcIns, "CALIFICACIONNACIONAL", CALIFICACIONNACIONAL);
            Motor.ValorParam(dcIns, "FECHACALNACIONAL", FECHACALNACIONAL);
            Motor.ValorParam(dcIns, "PCLNACIONAL", PCLNACIONAL);
            Motor.ValorParam(dcIns, "FECHAPCLNACIONAL", FECHAPCLNACIONAL);
            Motor.ValorParam(dcIns, "PAGOINDEMNIZACION", PAGOINDEMNIZACION);
            Motor.ValorParam(dcIns, "FECHAPAGOINDEMNIZACION", FECHAPAGOINDEMNIZACION);
            Motor.ValorParam(dcIns, "TRAMITEAFP", TRAMITEAFP);
            Motor.ValorParam(dcIns, "FECHATRAMITEAFP", FECHATRAMITEAFP);
            Motor.ValorParam(dcIns, "ESTADOACTUALTRAAFP", ESTADOACTUALTRAAFP);
            Motor.ValorParam(dcIns, "RECOMEDICA", RECOMEDICA);
            Motor.ValorParam(dcIns, "RECOMODTAREAS", RECOMODTAREAS);
            Motor.ValorParam(dcIns, "MODIFICATAREA", MODIFICATAREA);
            Motor.ValorParam(dcIns, "OBSERVACIONES", OBSERVACIONES);
            Motor.ValorParam(dcIns, "GESTION", GESTION);
            Motor.ValorParam(dcIns, "ACUERDOEPS", ACUERDOEPS);
            Motor.ValorParam(dcIns, "ACUERDOARL", ACUERDOARL);
            Motor.ValorParam(dcIns, "ACUERDOAFP", ACUERDOAFP);
            Motor.ValorParam(dcIns, "ACUERDOREGIONAL", ACUERDOREGIONAL);
            Motor.ValorParam(dcIns, "ACUERDONACIONAL", ACUERDONACIONAL);
            Motor.ValorParam(dcIns, "DIASINCAPACIDAD", DIASINCAPACIDAD);
            // Runs the insert. If it throws, the audit call below is not reached, so a failed
            // insert leaves no audit record from this method.
            Motor.EjecutarNoQuery(dcIns);
            // Writes the audit record under "SO" with the same "I" letter used in the permission
            // check, carrying the descriptive text built above.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOCASOS_TSS", "I", descripcion);
        }
        /// <summary>
        /// Replaces every column of an existing row, looked up by CODREGISTRO. The arguments follow
        /// the same order as Insertar, so a caller can pass a whole edited record in one call.
        /// </summary>
        public void Actualizar(Object CODREGISTRO, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object CODEMPLEADO, Object ESTADOLABORAL, Object TIPOEVENTO, Object CODCIE10, Object FECHADESDE, Object FECHAHASTA, Object CALIFICACIONEPS, Object FECHACALEPS, Object CONCEPTOEPS, Object CALIFICACIONARL, Object FECHACALARL, Object PCLARL, Object FECHAPCLARL, Object CONCEPTOARL, Object PCLAFP, Object FECHAPCLAFP, Object CALIFICACIONREGIONAL, Object FECHACALREGIONAL, Object PCLREGIONAL, Object FECHAPCLREGIONAL, Object CALIFICACIONNACIONAL, Object FECHACALNACIONAL, Object PCLNACIONAL, Object FECHAPCLNACIONAL, Object PAGOINDEMNIZACION, Object FECHAPAGOINDEMNIZACION, Object TRAMITEAFP, Object FECHATRAMITEAFP, Object ESTADOACTUALTRAAFP, Object RECOMEDICA, Object RECOMODTAREAS, Object MODIFICATAREA, Object OBSERVACIONES, Object GESTION, Object ACUERDOEPS, Object ACUERDOARL, Object ACUERDOAFP, Object ACUERDOREGIONAL, Object ACUERDONACIONAL, Object DIASINCAPACIDAD)
        {
            // Built before the permission check, in the same format as the Insertar description,
            // so insert and update audit entries look alike.
            String descripcion = " CODREGISTRO=" + CODREGISTRO + " CODSECCIONAL=" + CODSECCIONAL + " CODCIUDAD=" + CODCIUDAD + " CODEDIFICIO=" + CODEDIFICIO + " CODEMPLEADO=" + CODEMPLEADO + " ESTADOLABORAL=" + ESTADOLABORAL + " TIPOEVENTO=" + TIPOEVENTO + " CODCIE10=" + CODCIE10 + " FECHADESDE=" + FECHADESDE + " FECHAHASTA=" + FECHAHASTA + " CALIFICACIONEPS=" + CALIFICACIONEPS + " FECHACALEPS=" + FECHACALEPS + " CONCEPTOEPS=" + CONCEPTOEPS + " CALIFICACIONARL=" + CALIFICACIONARL + " FECHACALARL=" + FECHACALARL + " PCLARL=" + PCLARL + " FECHAPCLARL=" + FECHAPCLARL + " CONCEPTOARL=" + CONCEPTOARL + " PCLAFP=" + PCLAFP + " FECHAPCLAFP=" + FECHAPCLAFP + " CALIFICACIONREGIONAL=" + CALIFICACIONREGIONAL + " FECHACALREGIONAL=" + FECHACALREGIONAL + " PCLREGIONAL=" + PCLREGIONAL + " FECHAPCLREGIONAL=" + FECHAPCLREGIONAL + " CALIFICACIONNACIONAL=" + CALIFICACIONNACIONAL + " FECHACALNACIONAL=" + FECHACALNACIONAL + " PCLNACIONAL=" + PCLNACIONAL + " FECHAPCLNACIONAL=" + FECHAPCLNACIONAL + " PAGOINDEMNIZACION=" + PAGOINDEMNIZACION + " FECHAPAGOINDEMNIZACION=" + FECHAPAGOINDEMNIZACION + " TRAMITEAFP=" + TRAMITEAFP + " ESTADOACTUALTRAAFP=" + ESTADOACTUALTRAAFP + " RECOMEDICA=" + RECOMEDICA + " RECOMODTAREAS=" + RECOMODTAREAS + " MODIFICATAREA=" + MODIFICATAREA + " OBSERVACIONES=" + OBSERVACIONES + " GESTION=" + GESTION + " ACUERDOEPS=" + ACUERDOEPS + " ACUERDOARL=" + ACUERDOARL + " ACUERDOAFP=" + ACUERDOAFP + " ACUERDOREGIONAL=" + ACUERDOREGIONAL + " ACUERDONACIONAL=" + ACUERDONACIONAL + " DIASINCAPACIDAD=" + DIASINCAPACIDAD;
            // Asks for the "U" permission before dcUpd gets any values.
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOCASOS_TSS", "U");
            Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
            Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
            Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
            Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
            Motor.ValorParam(dcUpd, "CODEMPLEADO", CODEMPLEADO);
            Motor.ValorParam(dcUpd, "ESTADOLABORAL", ESTADOLABORAL);
            Motor.ValorParam(dcUpd, "TIPOEVENTO", TIPOEVENTO);
            Motor.ValorParam(dcUpd, "CODCIE10", CODCIE10);
            Motor.ValorParam(dcUpd, "FECHADESDE", FECHADESDE);
            Motor.ValorParam(dcUpd, "FECHAHASTA", FECHAHASTA);
            Motor.ValorParam(dcUpd, "CALIFICACIONEPS", CALIFICACIONEPS);
            Motor.ValorParam(dcUpd, "FECHACALEPS", FECHACALEPS);
            Motor.ValorParam(dcUpd, "CONCEPTOEPS", CONCEPTOEPS);
            Motor.ValorParam(dcUpd, "CALIFICACIONARL", CALIFICACIONARL);
            Motor.ValorParam(dcUpd, "FECHACALARL", FECHACALARL);
            Motor.ValorParam(dcUpd, "PCLARL", PCLARL);
            Motor.ValorParam(dcUpd, "FECHAPCLARL", FECHAPCLARL);
            Motor.ValorParam(dcUpd, "CONCEPTOARL", CONCEPTOARL);
            Motor.ValorParam(dcUpd, "PCLAFP", PCLAFP);
            Motor.ValorParam(dcUpd, "FECHAPCLAFP", FECHAPCLAFP);
            Motor.ValorParam(dcUpd, "CALIFICACIONREGIONAL", CALIFICACIONREGIONAL);
            Motor.ValorParam(dcUpd, "FECHACALREGIONAL", FECHACALREGIONAL);
            Motor.ValorParam(dcUpd, "PCLREGIONAL", PCLREGIONAL);
            Motor.ValorParam(dcUpd, "FECHAPCLREGIONAL", FECHAPCLREGIONAL);
            Motor.ValorParam(dcUpd, "CALIFICACIONNACIONAL", CALIFICACIONNACIONAL);
            Motor.ValorParam(dcUpd, "FECHACALNACIONAL", FECHACALNACIONAL);
            Motor.ValorParam(dcUpd, "PCLNACIONAL", PCLNACIONAL);
            Motor.ValorParam(dcUpd, "FECHAPCLNACIONAL", FECHAPCLNACIONAL);
            Motor.ValorParam(dcUpd, "PAGOINDEMNIZACION", PAGOINDEMNIZACION);
            Motor.ValorParam(dcUpd, "FECHAPAGOINDEMNIZACION", FECHAPAGOINDEMNIZACION);
            Motor.ValorParam(dcUpd, "TRAMITEAFP", TRAMITEAFP);
            Motor.ValorParam(dcUpd, "FECHATRAMITEAFP", FECHATRAMITEAFP);
            Motor.ValorParam(dcUpd, "ESTADOACTUALTRAAFP", ESTADOACTUALTRAAFP);
            Motor.ValorParam(dcUpd, "RECOMEDICA", RECOMEDICA);
            Motor.ValorParam(dcUpd, "RECOMODTAREAS", RECOMODTAREAS);
            Motor.ValorParam(dcUpd, "MODIFICATAREA", MODIFICATAREA);
            Motor.ValorParam(dcUpd, "OBSERVACIONES", OBSERVACIONES);
            Motor.ValorParam(dcUpd, "GESTION", GESTION);
            Motor.ValorParam(dcUpd, "ACUERDOEPS", ACUERDOEPS);
            Motor.ValorParam(dcUpd, "ACUERDOARL", ACUERDOARL);
            Motor.ValorParam(dcUpd, "ACUERDOAFP", ACUERDOAFP);
            Motor.ValorParam(dcUpd, "ACUERDOREGIONAL", ACUERDOREGIONAL);
            Motor.ValorParam(dcUpd, "ACUERDONACIONAL", ACUERDONACIONAL);
            Motor.ValorParam(dcUpd, "DIASINCAPACIDAD", DIASINCAPACIDAD);
            // Runs the update. An exception here skips the audit call below, just as in Insertar.
            Motor.EjecutarNoQuery(dcUpd);
            // Records the update under the "U" letter, matching the permission check above.
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOCASOS_TSS", "U", descripcion);
        }
        /// <summary>
        /// Loads the record for one key into dsPrincipal; results are not returned but are read
        /// afterwards through DataSource.
        /// </summary>
        public void Seleccionar(Decimal CodRegistro)
        {
            String descripcion = " CodRegistro=" + CodRegistro;
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOCASOS_TSS", "S");
            // Binds the key on dcSel, which daDatos wraps, so the adapter's next fill uses this
            // value.
            Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
            // Fills the VIGILANCIAEPIDEMIOCASOS_TSS table of dsPrincipal; DataSource reads the
            // table by that same name.
            Motor.CargarDatos(dsPrincipal, daDatos, "VIGILANCIAEPIDEMIOCASOS_TSS");
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOCASOS_TSS", "S", descripcion);
        }
        /// <summary>
        /// Deletes one record by its key. The key is typed Decimal here, while Insertar and
        /// Actualizar take it as an Object.
        /// </summary>
        public void Borrar(Decimal CodRegistro)
        {
            String descripcion = " CodRegistro=" + CodRegistro;
            Motor.Seguridad.Permiso("VIGILANCIAEPIDEMIOCASOS_TSS", "D");
            Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
            // The audit call runs only if this delete returns without throwing.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SO", "VIGILANCIAEPIDEMIOCASOS_TSS", "D", descripcion);
        }
                
        /// <summary>
        /// Returns a new command on the shared connection. Its text holds only optional conditions,
        /// each beginning with " AND ", so the caller must add it to a statement that already has a
        /// WHERE clause.
        /// </summary>
        public IDbCommand CargarFiltro( Object CodEmpleado,Object CodSeccional)
        {
            // A fresh command on each call, so parameters from one filter never reach another. The
            // caller owns it, and it is not released by Dispose.
            IDbCommand dcFiltro = Motor.CrearCommand( cnBD );
            {

                // Calls ToString on the argument, so a null CodEmpleado throws here. The clause
                // comes from Motor.Sql.DividirParaLike for the CODEMPLEADO column, which also
                // receives dcFiltro.
                if (CodEmpleado.ToString() != "")
                    dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEmpleado.ToString(), "CODEMPLEADO", dcFiltro);
                
                // Adds a condition only when CodSeccional has text. The value is compared against
                // the CODEMPRESA column through a parameter named CODEMPRESA. For example, an
                // empty CodEmpleado and a CodSeccional of 5 give the text " AND CODEMPRESA = "
                // followed by that parameter's placeholder.
                if (CodSeccional.ToString() != "")
                    dcFiltro.CommandText += " AND CODEMPRESA = "
                        + Motor.CrearParam(dcFiltro, "CODEMPRESA", CodSeccional.ToString());
                // If both arguments convert to empty text, the command comes back with no
                // conditions added.
                return dcFiltro;
            }
        }

       /// <summary>
       /// Gives the "Filtro" table of the caller-supplied dsFiltro; reading it while dsFiltro is
       /// null throws.
       /// </summary>
       public DataTable DataSourceFiltro
        {
            get
            {
                // Looks the table up by name, so it returns null if dsFiltro has no table called
                // "Filtro".
                return dsFiltro.Tables["Filtro"];
            }
        }
        
        /// <summary>
        /// Gives callers the rows that Seleccionar loaded; before any Seleccionar call it holds
        /// whatever the new typed dataset starts with.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                // Uses the same table name that Seleccionar passes to CargarDatos, so the two must
                // stay in step.
                return dsPrincipal.Tables[ "VIGILANCIAEPIDEMIOCASOS_TSS" ];
            }
        }
       

    }
}
