/*
 * Imports delimited rows of employee appointment data as new VinculacionDet records, checking each
 * row's fields and business rules before the data layer writes them. Procesar splits a row, checks
 * it against an XML column structure and passes the typed values to NombramientosVinculacionDet.
 * That method either fills missing values from one existing unconfirmed record or requires every
 * field. It then picks a free liquidation start date and calls Insertar, which runs
 * ValidadInformacion, writes the record, confirms it unless it is TipoReg 4, and commits and
 * audits when a transaction is open. The shared bdVinculacionDet and the last-seen employee code
 * in sFlagCodEmpleado carry state between calls, and ValidarTransaccion must run before any insert
 * because it opens the transaction. Other public helpers check planta capacity, convert
 * fixed-format dates and prorate the basic salary.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;
using EVROLIN.HG.Comun;
using EvbeLio.PP.Modelo;
using System.Data.OleDb;
using EvbeLio.PP.BD;



namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Import process for VinculacionDet rows. It uses the Motor inherited from BasePrc for
    /// configuration, transactions and auditing. Most checks create short-lived BD helpers inside
    /// using blocks, and only bdVinculacionDet lives as long as the instance.
    /// </summary>
    public class VinculacionDetNombramientoPrc : BasePrc, IArchivoImportacion
    {
        #region "Definiciones"

        /// <summary>
        /// Data-layer object shared by Insertar, ValidadInformacion, Actualizar, Borrar and
        /// ObtenerJerarquiaNivelEdu. It is created in the constructor and released in Dispose, so
        /// none of those methods may be called after disposal.
        /// </summary>
        private VinculacionDetBD bdVinculacionDet;
        /// <summary>
        /// Field-level validator that Procesar uses to turn each raw text field into a typed value
        /// according to the XML structure.
        /// </summary>
        private Validar Herramientas;

        /// <summary>
        /// Reference-type bit flags, each a distinct power of two, so several can be combined in
        /// one TipoReferencia value and tested with a bitwise AND. For example, 8 | 16 = 24 has
        /// both the generate-temporary and occupy-temporary bits set.
        /// </summary>
        private const int T_REF_ENCARGO = 1;
        private const int T_REF_INTERNA = 2;
        private const int T_REF_EXTERNA = 4;
        private const int T_REF_GENVACANTETEMP = 8;
        private const int T_REF_OCUVACANTETEMP = 16;
        private const int T_REF_ADECUAMSIMULT = 32;
        /// <summary>
        /// Form code passed to UtilHGBD.EsObligatorio. When that code is marked mandatory, the
        /// three administrative act fields become required in ValidadCamposRequeridos.
        /// </summary>
        private const string sCodObligatorioActoAdm = "PPViDNovedad";

        /// <summary>
        /// Employee code from the previous ValidarTransaccion call on this instance. It starts as
        /// "Initial" so the first real code never matches it. Because it is public and kept between
        /// calls, reusing one instance across batches carries the last code forward.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        #endregion
        /// <summary>
        /// Builds the shared data-layer object and the field validator on the same Motor that the
        /// base class keeps.
        /// </summary>
        public VinculacionDetNombramientoPrc(Motor MotorBD) : base(MotorBD) 
        {
            bdVinculacionDet = new VinculacionDetBD(MotorBD);
            Herramientas = new Validar();

        }
        /// <summary>
        /// Disposes the shared data-layer object only on an explicit dispose. The reference is
        /// cleared in both cases before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdVinculacionDet.Dispose();
            }
            bdVinculacionDet = null;
            base.Dispose(disposing);
        }

        #region Procesar

        /// <summary>
        /// Entry point for one import row. PamamXML holds the serialized parameters: the row, its
        /// separator, the column structure, the action and option bits. Only action "I" with option
        /// bit 1 does any work. FlagTransaccion is passed on to ValidarTransaccion to decide
        /// whether a row for the same employee as the previous row may go ahead.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            string Reg = "";
            int CntRegistro = 0;
            int i = 0;
            ParamProcesar ParamP;
            object[] ValReg;
            Object[] Registros;
            XmlDocument DocXML;
            XmlNode RegEstructura;
            XmlNodeList ColEstructura;
            // ParamProcesar carries Registro, Separador, EstructuraXML, Accion, Opciones and
            // Peticion, and every later step reads them from here.
            ParamP = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(EVROLIN.HG.Proceso.ParamProcesar), PamamXML);
            // char.Parse needs Separador to be exactly one character, otherwise it throws before
            // any splitting.
            Registros = ParamP.Registro.Split(char.Parse(ParamP.Separador));
            // GetUpperBound(0) equals Length - 1, so zero means the row gave a single field. For
            // example, "123" split on ';' yields one element, which usually means the separator is
            // wrong, and the row is rejected.
            CntRegistro = Registros.GetUpperBound(0);
            if (CntRegistro == 0) throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            DocXML = new XmlDocument();
            DocXML.LoadXml(ParamP.EstructuraXML);
            // The column definitions are the Columna children of the first Estructura element.
            // Their count must match the field count exactly, or the row is rejected with both
            // numbers in the message.
            RegEstructura = DocXML.GetElementsByTagName("Estructura")[0];
            ColEstructura = RegEstructura.SelectNodes("Columna");
            if (Registros.Length != ColEstructura.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", ColEstructura.Count, Registros.Length.ToString()));
            // Only "I" performs work. The "U", "D" and "E" cases are accepted but return without
            // doing anything.
            switch (ParamP.Accion)
            {
                case ("I"):


                    // Bit 1 of Opciones enables the appointment import. Without it, an "I" row is
                    // parsed and counted but nothing is written.
                    if ((ParamP.Opciones & 1) == 1)
                    {
                        // The first raw field is treated as the employee code. This call opens the
                        // transaction, unless the provider is EntityFramework, and may reject a
                        // repeat employee, all before any field is converted.
                        ValidarTransaccion(Registros[0].ToString(), FlagTransaccion);
                        ValReg = new object[Registros.Length];
                        for (i = 0; i < Registros.Length; i++)
                        {

                            // Each field is converted using its index in the XML structure, so the
                            // column order in EstructuraXML must match the field order in the row.
                            ValReg[i] = Herramientas.ValidarxEstrucXML2(ParamP.EstructuraXML, i, Registros[i].ToString(), "");
                        }
                        // Maps fields 0–2 to employee, start and end date, inserts the fixed
                        // novelty code 1 as CodVinculacionNovedad, then maps fields 3–32 to the
                        // remaining parameters in order. The row must therefore have at least 33
                        // fields, or indexing past the end throws.
                        NombramientosVinculacionDet(ValReg[0], ValReg[1], ValReg[2], decimal.Parse("1"), ValReg[3], ValReg[4], ValReg[5], ValReg[6], ValReg[7], ValReg[8], ValReg[9], ValReg[10], ValReg[11], ValReg[12], ValReg[13], ValReg[14], ValReg[15], ValReg[16], ValReg[17], ValReg[18], ValReg[19], ValReg[20], ValReg[21], ValReg[22], ValReg[23], ValReg[24], ValReg[25], ValReg[26], ValReg[27], ValReg[28], ValReg[29], ValReg[30], ValReg[31], ValReg[32], ParamP.Peticion);

                    }

                    break;



                // Update, delete and the "E" action have no behaviour in this process.
                case ("U"):

                    break;

                case ("D"):

                    break;

                case ("E"):


                    break;

            }
        }

        /// <summary>
        /// Main appointment flow. All values arrive as objects, where DBNull means "not sent". If
        /// an unconfirmed record exists for the start date and exactly one row is loaded for it,
        /// unsent values are taken from that row. If no unconfirmed record exists, every required
        /// field must be present. Both paths choose the liquidation start, insert with TipoReg 4
        /// and Origen 14, and then commit and audit if a transaction is active.
        /// </summary>
        public void NombramientosVinculacionDet(object CodEmpleado, object FechaIni, object FechaFin, object CodVinculacionNovedad, object FechaFinLiq,
                                           object CodEsquema, object CodCargoEmpresa, object CodNivelContratacion, object CodFrecuencia, object CodDedicacionLaboral, object CodCentroCosto,
                                           object Basico, object CodTurno, object CodSituacionLaboral, object CodGrupoRiesgo, object CodSucursal, object CodDependencia,
                                            object ManejaPuntos, object CodArea, object CodCiudadUbicacionLaboral, object RefNumVinculacion, object CodAreaEducativa, object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta, object CodVinculacionTipo,
                                            object Obs, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, object HorasTrab, object Grado, object CodOcurrencia, object CodPosicion, object Peticion)
        {
            decimal NumVinculacion = 0;
            decimal VinculacionDet = 0;
            decimal RegistrosNoConfirmados = 0;
            // The liquidation start begins as DBNull and is set by ValidarFechasOcurrencia through
            // its ref parameter before either insert.
            object IniLiq = DBNull.Value;

            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                // The cargo must belong to the given esquema. CodEsquema must already parse as a
                // decimal here: DBNull turns into an empty string, which decimal.Parse rejects,
                // even though later code could fill it from the existing record.
                string CargoEmpr = bd.ValidaCargoEmpresa(CodCargoEmpresa.ToString(), decimal.Parse(CodEsquema.ToString()));
                if (string.IsNullOrEmpty(CargoEmpr) || string.IsNullOrWhiteSpace(CargoEmpr))
                {
                    throw new ApplicationException("El cargo seleccionado no corresponde al esquema de pago diligenciado. Por favor valide la información ingresada.");
                }
            }
            // With configuration 6020 set to "S", CodOcurrencia is mandatory only when no
            // RefNumVinculacion was sent. With any other value, the occurrence is always cleared
            // to DBNull.
            if (Motor.LeerConfiguracion(6020, "N") == "S")
            {
                if (RefNumVinculacion.Equals(string.Empty) || RefNumVinculacion.Equals(DBNull.Value))
                {
                    if (String.IsNullOrWhiteSpace(CodOcurrencia.ToString()))
                        throw new ApplicationException("El campo CodOcurrencia es obligatorio");
                }
            }
            else
                CodOcurrencia = DBNull.Value;

            // When configuration 6500 is "N", which is also the default, the position is dropped.
            // ValidadInformacion only requires it when 6500 is "S".
            if (Motor.LeerConfiguracion(6500, "N").Equals("N"))
                CodPosicion = DBNull.Value;

            using (VinculacionDetBD bdVinDet = new VinculacionDetBD(Motor))
            {
                using (ClasesGeneralesBD bdGen = new ClasesGeneralesBD(Motor))
                {
                    // The employee must exist before the vinculación is looked up by start date.
                    // FechaIni is cast straight to DateTime, so it must already be a DateTime and
                    // not DBNull.
                    if (bdGen.ValidarEmpleado(decimal.Parse(CodEmpleado.ToString())) == false)
                        throw new ApplicationException("El codigo del Empleado no existe, CodEmpleado=" + CodEmpleado);
                    // VinculacionDet receives the vinculación found for this employee and
                    // FechaIni. It must then pass ValidarVinculacion, or the row fails with that
                    // number in the message.
                    VinculacionDet = bdVinDet.ObtenerVinculacionxFecha(decimal.Parse(CodEmpleado.ToString()), (DateTime)FechaIni);
                    if (bdGen.ValidarVinculacion(VinculacionDet) == false) throw new ApplicationException(decimal.Parse(CodEmpleado.ToString()).ToString() + " - La Vinculacion no existe,NumVinculacion=" + VinculacionDet.ToString());
                }
                // A non-zero result identifies an existing unconfirmed record to use as the
                // template. Zero sends the flow to the branch that requires every field.
                RegistrosNoConfirmados = bdVinDet.VinculacionDetImpHistoricos(VinculacionDet, (DateTime)FechaIni);
                if (RegistrosNoConfirmados != 0)
                {
                    // Loads the template record into the data source, and CalculaVinculacionDet
                    // gives the number for the new detail record.
                    bdVinDet.Seleccionar(decimal.Parse(VinculacionDet.ToString()), RegistrosNoConfirmados);
                    VinculacionDetDs.VinculacionDet_TPPDataTable dt = (VinculacionDetDs.VinculacionDet_TPPDataTable)bdVinDet.DataSource;
                    NumVinculacion = bdVinDet.CalculaVinculacionDet(decimal.Parse(VinculacionDet.ToString()));
                    // Defaults are applied only when exactly one template row is loaded. With zero
                    // or several rows, this branch ends without inserting and without raising an
                    // error.
                    if (dt.Rows.Count == 1)
                    {
                        VinculacionDetDs.VinculacionDet_TPPRow dr = (VinculacionDetDs.VinculacionDet_TPPRow)dt.Rows[0];

                        // IniLiq is still DBNull at this point, so it always takes FechaIni. It is
                        // replaced by ValidarFechasOcurrencia below.
                        if (IniLiq == DBNull.Value) IniLiq = FechaIni;
                        if (FechaFinLiq == DBNull.Value) FechaFinLiq = FechaFin;
                        if (CodEsquema == DBNull.Value) CodEsquema = dr.CodEsquema;
                        if (CodCargoEmpresa == DBNull.Value) CodCargoEmpresa = dr.CodCargoEmpresa;
                        if (CodNivelContratacion == DBNull.Value) CodNivelContratacion = dr.CodNivelContratacion;
                        if (CodFrecuencia == DBNull.Value) CodFrecuencia = dr.CodFrecuencia;
                        if (CodDedicacionLaboral == DBNull.Value) CodDedicacionLaboral = dr.CodDedicacionLaboral;
                        if (CodCentroCosto == DBNull.Value) CodCentroCosto = dr.CodCentroCosto;
                        if (Basico == DBNull.Value) Basico = dr.Basico;
                        if (CodTurno == DBNull.Value) CodTurno = dr.CodTurno;
                        if (CodSituacionLaboral == DBNull.Value) CodSituacionLaboral = dr.CodSituacionLaboral;
                        if (CodGrupoRiesgo == DBNull.Value) CodGrupoRiesgo = dr.CodGrupoRiesgo;
                        if (CodSucursal == DBNull.Value) CodSucursal = dr.CodSucursal;
                        if (CodDependencia == DBNull.Value) CodDependencia = dr.CodDependencia;
                        if (ManejaPuntos == DBNull.Value) ManejaPuntos = dr.ManejaPuntos;
                        if (CodArea == DBNull.Value) CodArea = dr.CodArea;
                        if (CodCiudadUbicacionLaboral == DBNull.Value) CodCiudadUbicacionLaboral = dr.CodCiudadUbicacionLaboral;
                        // Nullable template columns are copied only when the stored value is not
                        // null, so an unsent field stays DBNull instead of reading a null column,
                        // which would throw.
                        if (RefNumVinculacion == DBNull.Value) if (!dr.IsRefNumVinculacionNull()) RefNumVinculacion = dr.RefNumVinculacion;
                        if (CodAreaEducativa == DBNull.Value) if (!dr.IsCodAreaEducativaNull()) CodAreaEducativa = dr.CodAreaEducativa;
                        if (CodAreaEducativaTecnica == DBNull.Value) if (!dr.IsCodAreaEducativaTecnicaNull()) CodAreaEducativaTecnica = dr.CodAreaEducativaTecnica;
                        if (CodNivelEducacion == DBNull.Value) if (!dr.IsCodNivelEducacionNull()) CodNivelEducacion = dr.CodNivelEducacion;
                        if (CodNivelDicta == DBNull.Value) if (!dr.IsCodNivelDictaNull()) CodNivelDicta = dr.CodNivelDicta;
                        if (CodVinculacionTipo == DBNull.Value) CodVinculacionTipo = dr.CodVinculacionTipo;
                        if (Obs == DBNull.Value) if (!dr.IsObsNull()) Obs = dr.Obs;
                        if (CodActoAdministrativo == DBNull.Value) if (!dr.IsCodActoAdministrativoNull()) CodActoAdministrativo = dr.CodActoAdministrativo;
                        if (FechaActoAdministrativo == DBNull.Value) if (!dr.IsFechaActoAdministrativoNull()) FechaActoAdministrativo = dr.FechaActoAdministrativo;
                        if (NumeroActoAdministrativo == DBNull.Value) if (!dr.IsNumeroActoAdministrativoNull()) NumeroActoAdministrativo = dr.NumeroActoAdministrativo;
                        if (HorasTrab == DBNull.Value) HorasTrab = dr.HorasTrab;
                        if (Grado == DBNull.Value) Grado = dr.Grado;

                        // The contracting level, whether sent or taken from the template, must be
                        // active before dates and insertion are processed.
                        if (bdVinDet.VerificaNivelContratacionActivo(CodNivelContratacion) == false) throw new ApplicationException("Nivel de contratacion inactivo, NumVinculacion=" + VinculacionDet.ToString());
                        // Replaces IniLiq with the first liquidation date that fits the schedule
                        // and is not already used by this vinculación.
                        ValidarFechasOcurrencia(VinculacionDet, RegistrosNoConfirmados, (DateTime)FechaIni, decimal.Parse(CodFrecuencia.ToString()), ref IniLiq);

                        // Runs the confirmation rules for this novelty against the vinculación
                        // before the insert. It uses the values after the defaults from the
                        // template have been applied.
                        Confirmar Confirm = new Confirmar(Motor);
                        Confirm.ValidarViculacionDet(VinculacionDet, CodEsquema.ToString(), decimal.Parse(CodEmpleado.ToString()), decimal.Parse(CodVinculacionNovedad.ToString()), decimal.Parse(CodNivelContratacion.ToString()), decimal.Parse(CodSituacionLaboral.ToString()), (DateTime)FechaIni);
                        // Inserts with TipoReg 4 and Origen 14. The string casts require
                        // CodCargoEmpresa, CodCentroCosto, CodDependencia, ManejaPuntos and Grado
                        // to be strings at this point, whether sent or taken from the template.
                        Insertar(decimal.Parse(CodEmpleado.ToString()), NumVinculacion, VinculacionDet, IniLiq, FechaFinLiq, DBNull.Value, (DateTime)FechaIni, FechaFin, decimal.Parse(CodEsquema.ToString()), (string)CodCargoEmpresa, decimal.Parse(CodNivelContratacion.ToString()), decimal.Parse(CodFrecuencia.ToString()), decimal.Parse(CodDedicacionLaboral.ToString()), (string)CodCentroCosto, decimal.Parse(Basico.ToString()), decimal.Parse(CodTurno.ToString()), decimal.Parse(CodSituacionLaboral.ToString()), decimal.Parse(CodGrupoRiesgo.ToString()), decimal.Parse(CodSucursal.ToString()), (string)CodDependencia, (string)ManejaPuntos, decimal.Parse(CodVinculacionNovedad.ToString()), decimal.Parse(CodArea.ToString()), decimal.Parse(CodCiudadUbicacionLaboral.ToString()), new decimal(4), RefNumVinculacion, CodAreaEducativa, CodAreaEducativaTecnica, CodNivelEducacion, CodNivelDicta, decimal.Parse(CodVinculacionTipo.ToString()), Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, (DateTime)DateTime.Now, Motor.Certificado.Usuario, decimal.Parse(HorasTrab.ToString()), new decimal(14), DBNull.Value, decimal.Parse(Peticion.ToString()), (string)Grado, CodOcurrencia, CodPosicion);
                        // Commit and audit happen only when Motor has an open transaction.
                        // Otherwise the insert is left to whoever controls the connection, and no
                        // audit trail is written.
                        if (Motor.TransaccionActiva)
                        {
                            Motor.CommitTransaction();
                            // Reloads the inserted record after the commit so that the audit JSON
                            // shows what was stored, keyed by employee, module "PP", table
                            // "VinculacionDet" and action "I".
                            bdVinDet.Seleccionar(VinculacionDet, NumVinculacion, true);
                            string Datos = Motor.Auditoria.SerializarJson(bdVinDet.dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                            Motor.Auditoria.Pista(Convert.ToDecimal(CodEmpleado.ToString()), "PP", "VinculacionDet", "I", Datos);
                        }
                    }
                }
                else
                {
                    // With no template, the contracting level is checked first, and the new detail
                    // number is calculated before the completeness check.
                    if (bdVinDet.VerificaNivelContratacionActivo(CodNivelContratacion) == false) throw new ApplicationException("Nivel de contratacion inactivo, NumVinculacion=" + VinculacionDet.ToString());
                    NumVinculacion = bdVinDet.CalculaVinculacionDet(decimal.Parse(VinculacionDet.ToString()));
                    // Every required field must be present, with TipoReg passed as 2 and Origen as
                    // 14. Missing fields are reported together in one message, not one at a time.
                    ValidadCamposRequeridos(CodEmpleado, NumVinculacion, VinculacionDet, FechaIni, CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, new decimal(2), CodVinculacionTipo, HorasTrab, 14, Grado, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, IniLiq);
                    // Picks the liquidation start in the same way as the template path, so both
                    // paths get a date that is free and fits the schedule.
                    ValidarFechasOcurrencia(VinculacionDet, RegistrosNoConfirmados, (DateTime)FechaIni, decimal.Parse(CodFrecuencia.ToString()), ref IniLiq);
                    // Same insert as the template path, except that ManejaPuntos is converted with
                    // ToString instead of cast, so non-string values are accepted here.
                    Insertar(decimal.Parse(CodEmpleado.ToString()), NumVinculacion, VinculacionDet, IniLiq, FechaFinLiq, DBNull.Value, (DateTime)FechaIni, FechaFin, decimal.Parse(CodEsquema.ToString()), (string)CodCargoEmpresa, decimal.Parse(CodNivelContratacion.ToString()), decimal.Parse(CodFrecuencia.ToString()), decimal.Parse(CodDedicacionLaboral.ToString()), (string)CodCentroCosto, decimal.Parse(Basico.ToString()), decimal.Parse(CodTurno.ToString()), decimal.Parse(CodSituacionLaboral.ToString()), decimal.Parse(CodGrupoRiesgo.ToString()), decimal.Parse(CodSucursal.ToString()), (string)CodDependencia, ManejaPuntos.ToString(), decimal.Parse(CodVinculacionNovedad.ToString()), decimal.Parse(CodArea.ToString()), decimal.Parse(CodCiudadUbicacionLaboral.ToString()), new decimal(4), RefNumVinculacion, CodAreaEducativa, CodAreaEducativaTecnica, CodNivelEducacion, CodNivelDicta, decimal.Parse(CodVinculacionTipo.ToString()), Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, (DateTime)DateTime.Now, Motor.Certificado.Usuario, decimal.Parse(HorasTrab.ToString()), new decimal(14),DBNull.Value, decimal.Parse(Peticion.ToString()), (string)Grado, CodOcurrencia,CodPosicion);
                    if (Motor.TransaccionActiva)
                    {
                        Motor.CommitTransaction();
                        bdVinDet.Seleccionar(VinculacionDet, NumVinculacion, true);
                        string Datos = Motor.Auditoria.SerializarJson(bdVinDet.dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                        Motor.Auditoria.Pista(Convert.ToDecimal(CodEmpleado.ToString()), "PP", "VinculacionDet", "I", Datos);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first liquidation start date on or after a base date that the origin-14
        /// schedule accepts and that has no existing record for the pair of numbers passed in. The
        /// result is returned through FechaIniLiq.
        /// </summary>
        public void ValidarFechasOcurrencia(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaIni, decimal Frecuencia, ref object FechaIniLiq)
        {
            using (VinculacionDetPrc vinDetPC = new VinculacionDetPrc(Motor))
            {
                bool Inicial = false;
                bool encontrada = false;
                // The call sets Inicial. When it is true, the search starts from the frequency's
                // own start date instead of FechaIni.
                vinDetPC.ValidarFechasOcurrencia(FechaIni, Frecuencia, ref Inicial);

                DateTime Fecha;
                if (Inicial )
                {
                    Fecha = vinDetPC.ObtenerFechaIniFrecuenciaXFrecuencia(Frecuencia);
                }
                else
                    Fecha = FechaIni;

                using (VinculacionDetBD bld = new VinculacionDetBD(Motor))
                {
                    // Each pass lets the schedule move the date to the one it accepts, then tests
                    // whether that date is already taken. A taken date moves one day forward and
                    // goes through the schedule again. For example, if the 10th is taken, the 11th
                    // is tried. The loop only ends when a free date is found.
                    while (encontrada == false)
                    {
                        DateTime FechCrgrm;
                        // "14" matches the Origen value that both insert paths pass on. The two
                        // false arguments and the out date are interpreted by VinculacionDetPrc.
                        vinDetPC.ValidarCronograma(14.ToString(), false, false, Fecha, Frecuencia, out FechCrgrm);

                        if (FechCrgrm != Fecha)
                            Fecha = FechCrgrm;

                        // The existence check compares the date as a short date string, so only
                        // the calendar day counts, not the time.
                        if (bld.ExisteFechaIniliq(NumVinculacion, VinculacionDet, Fecha.ToShortDateString()) == false)
                            encontrada = true;
                        else
                            Fecha = Fecha.AddDays(1);
                    }
                }
                FechaIniLiq = Fecha;

                if (FechaIniLiq.ToString() == "")
                    throw new ApplicationException("Error al calcular FechaIniLiq");
            }

        }

        /// <summary>
        /// Validates a new detail record, checks its liquidation date against the schedule, may
        /// recompute the basic salary, writes the record and confirms it unless it stays as TipoReg
        /// 4. Errors are raised as ApplicationException before anything is written, except for
        /// failures inside the data-layer insert or the confirmation.
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq, object FechaFinLiq, object FechaLiqRetroActivo, DateTime FechaIni, object FechaFin,
                             decimal CodEsquema, string CodCargoEmpresa, decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto, decimal Basico,
                             decimal CodTurno, decimal CodSituacionLaboral, decimal CodGrupoRiesgo, decimal CodSucursal, string CodDependencia, string ManejaPuntos,
                             decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, decimal TipoReg, object RefNumVinculacion,
                            object CodAreaEducativa, object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta, decimal CodVinculacionTipo,
                            object Obs, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, DateTime FechaCreacion, string Usuario, decimal HorasTrab, decimal Origen, object DetOrigen, object DetOrigen2, string Grado, object CodOcurrencia, object CodPosicion)
        {


            // Posicion starts empty and is passed by ref into ValidadInformacion. When
            // configuration 6020 is "S" and a numeric reference vinculación exists, it may come
            // back holding an occurrence code. It is then stored next to CodOcurrencia.
            string Posicion = string.Empty;
            ValidadInformacion(CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo, FechaIni, FechaFin,
                             CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto, Basico,
                             CodTurno, CodSituacionLaboral, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos,
                              CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion,
                             CodAreaEducativa, CodAreaEducativaTecnica, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo,
                             Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion, Usuario, HorasTrab, Origen, DetOrigen, DetOrigen2, Grado, ref Posicion, CodPosicion);

            using (Confirmar Confirm = new Confirmar(Motor))
            {
                using (VinculacionDetPrc bldPrc = new VinculacionDetPrc(Motor))
                {

                    DateTime FechaIniCronograma;
                    // The schedule for this Origen and frequency must accept FechaIniLiq
                    // unchanged. A different returned date means the given date is not valid, and
                    // the message reports the earliest acceptable date. FechaIniLiq must hold a
                    // value that DateTime.Parse can read.
                    bldPrc.ValidarCronograma(Origen.ToString(), false, false, DateTime.Parse(FechaIniLiq.ToString()), CodFrecuencia, out FechaIniCronograma);
                    if (FechaIniCronograma != DateTime.Parse(FechaIniLiq.ToString()))
                    {
                        throw new ApplicationException("No hay un cronograma vigente para este tipo de novedad. Fecha inicial de liquidacion invalida. Debe ingresar una fecha igual o mayor a " + FechaIniCronograma.ToShortDateString());
                    }
                    // If the frequency's end date, returned as text, is earlier than the
                    // liquidation start, the record is forced to TipoReg 4 and is therefore not
                    // confirmed below.
                    string ValFechaFinFrecuencia = bdVinculacionDet.FechaFinFrecuencia_TCL(CodFrecuencia);
                    if (DateTime.Parse(ValFechaFinFrecuencia) < (DateTime)FechaIniLiq)
                        TipoReg = new decimal(4);


                    // Unless configuration 1017 is "N", the sent basic salary is kept. With "N",
                    // it is replaced by the value calculated from cargo, grado, start date and
                    // esquema, which requires CodCargoEmpresa to parse as a decimal.
                    if (Motor.LeerConfiguracion(1017, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                        Basico = bdVinculacionDet.ValidarBasico(decimal.Parse(CodCargoEmpresa), Grado, FechaIni, CodEsquema.ToString());

                    // Checks the esquema against the vinculación before writing. Any message
                    // returned aborts the insert.
                    ValidarEsquema(NumVinculacion, CodEsquema);
                    // A blank or DBNull FechaFin is passed through as is. Otherwise it is
                    // converted from the fixed day/month/year layout read by ConvertirFecha. The
                    // literal 1 and the DBNull slots fill data-layer columns that this import does
                    // not set.
                    bdVinculacionDet.Insertar(CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo, FechaIni, (FechaFin == DBNull.Value || string.IsNullOrWhiteSpace(FechaFin.ToString())) ? FechaFin : this.ConvertirFecha(FechaFin.ToString(), "Fecha Fin", CodEmpleado.ToString()), CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto, Basico, CodTurno, CodSituacionLaboral, DBNull.Value, DBNull.Value, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos, CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion, decimal.Parse("1"), DBNull.Value, CodAreaEducativa, CodAreaEducativaTecnica, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo, Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion, Usuario, HorasTrab, Origen, DetOrigen, DetOrigen2, Grado,DBNull.Value,CodOcurrencia, Posicion, CodPosicion);
                    // Records with TipoReg 4 stay unconfirmed, which is the state
                    // EsRegistroNoConfirmado looks for. Any other value is confirmed right after
                    // it is written.
                    if (!TipoReg.Equals(new decimal(4)))
                        Confirm.Ejecutar(NumVinculacion, VinculacionDet);
                }
            }

        }

        /// <summary>
        /// Delegates the esquema check to VinculacionDetPrc.ValidarFecha. A non-blank return value
        /// is treated as the error text and thrown unchanged.
        /// </summary>
        public void ValidarEsquema(decimal Numvinculacion, decimal CodEsquema)
        {
            using(VinculacionDetPrc bldPrc =new VinculacionDetPrc(Motor))
            {
                string Retorna = bldPrc.ValidarFecha(Numvinculacion, CodEsquema);
                if(!string.IsNullOrWhiteSpace(Retorna))
                    throw new ApplicationException(Retorna);
            }
        }
        /// <summary>
        /// Collects the names of all required fields that are DBNull and throws once with the full
        /// list. For example, missing CodTurno and Grado give the suffix " CodTurno Grado".
        /// RefNumVinculacion and the education fields are not checked here, and FechaIniLiq is
        /// accepted but not examined.
        /// </summary>
        public void ValidadCamposRequeridos(object CodEmpleado, object VinculacionDet, object NumVinculacion, object FechaIni, object CodEsquema,
                            object CodCargoEmpresa, object CodNivelContratacion, object CodFrecuencia, object CodDedicacionLaboral, object CodCentroCosto, object Basico,
                            object CodTurno, object CodSituacionLaboral, object CodGrupoRiesgo, object CodSucursal, object CodDependencia, object ManejaPuntos,
                            object CodVinculacionNovedad, object CodArea, object CodCiudadUbicacionLaboral, object TipoReg, object CodVinculacionTipo,
                            object HorasTrab, object Origen, object Grado, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, object FechaIniLiq)
        {
            string Campo = "";
            UtilHGBD HgBD = new UtilHGBD(Motor);
            // Reads the mandatory setting once, so the three administrative act fields are only
            // reported when that form code is marked mandatory.
            bool FormularioActoAdmOblig = HgBD.EsObligatorio(sCodObligatorioActoAdm);
            if (CodEmpleado.Equals(DBNull.Value)) Campo += " CodEmpleado";
            if (VinculacionDet == DBNull.Value) Campo += " VinculacionDet";
            if (NumVinculacion == DBNull.Value) Campo += " NumVinculacion";
            if (FechaIni == DBNull.Value) Campo += " FechaIni";
            if (CodEsquema == DBNull.Value) Campo += " CodEsquema";
            if (CodCargoEmpresa == DBNull.Value) Campo += " CodCargoEmpresa";
            if (CodNivelContratacion == DBNull.Value) Campo += " CodNivelContratacion";
            if (CodFrecuencia == DBNull.Value) Campo += " CodFrecuencia";
            if (CodDedicacionLaboral == DBNull.Value) Campo += " CodDedicacionLaboral";
            if (CodCentroCosto == DBNull.Value) Campo += " CodCentroCosto";
            if (Basico == DBNull.Value) Campo += " Basico";
            if (CodTurno == DBNull.Value) Campo += " CodTurno";
            if (CodSituacionLaboral == DBNull.Value) Campo += " CodSituacionLaboral";
            if (CodGrupoRiesgo == DBNull.Value) Campo += " CodGrupoRiesgo";
            if (CodSucursal == DBNull.Value) Campo += " CodSucursal";
            if (CodDependencia == DBNull.Value) Campo += " CodDependencia";
            if (CodVinculacionNovedad == DBNull.Value) Campo += " CodVinculacionNovedad";
            if (CodArea == DBNull.Value) Campo += " CodArea";
            if (CodCiudadUbicacionLaboral == DBNull.Value) Campo += " CodCiudadUbicacionLaboral";
            if (TipoReg == DBNull.Value) Campo += " TipoReg";
            if (CodVinculacionTipo == DBNull.Value) Campo += " CodVinculacionTipo";
            if (HorasTrab == DBNull.Value) Campo += " HorasTrab";
            if (Origen == DBNull.Value) Campo += " Origen";
            // The non-short-circuit & on two bools gives the same result as &&. Both sides are
            // evaluated, but neither has side effects.
            if ((CodActoAdministrativo == DBNull.Value) & FormularioActoAdmOblig) Campo += " CodActoAdministrativo";
            if ((FechaActoAdministrativo == DBNull.Value) & FormularioActoAdmOblig) Campo += " FechaActoAdministrativo";
            if ((NumeroActoAdministrativo == DBNull.Value) & FormularioActoAdmOblig) Campo += " NumeroActoAdministrativo";
            if (Grado == DBNull.Value) Campo += " Grado";
                             

            // An empty Campo means that every checked field was sent.
            if (Campo != "")
                throw new ApplicationException("No se encontro Registro base,Todo los Campos son Requeridos, los siquientes campos no se Envian." + Campo);

        }

        /// <summary>
        /// Runs the catalogue and business checks for one record before insertion, throwing an
        /// ApplicationException prefixed with the employee code at the first failure. It also fills
        /// CodOcurrenciaRef through ref when a reference vinculación resolves to an occurrence. The
        /// order matters for the error a caller sees: existence checks come first, then dates, then
        /// education, reference, position, employment period and duplicate checks.
        /// </summary>
        public void ValidadInformacion(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq, object FechaFinLiq, object FechaLiqRetroActivo, DateTime FechaIni, object FechaFin,
                             decimal CodEsquema, string CodCargoEmpresa, decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto, decimal Basico,
                             decimal CodTurno, decimal CodSituacionLaboral, decimal CodGrupoRiesgo, decimal CodSucursal, string CodDependencia, string ManejaPuntos,
                              decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, decimal TipoReg, object RefNumVinculacion,
                             object CodAreaEducativa, object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta, decimal CodVinculacionTipo,
                             object Obs, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, DateTime FechaCreacion, string Usuario, decimal HorasTrab, decimal Origen, object DetOrigen, object DetOrigen2, string Grado, ref string CodOcurrenciaRef, object CodPosicion)
        {
            decimal CodEmpleadoRef;


            using (ClasesGeneralesBD bdGen = new ClasesGeneralesBD(Motor))
            {

                // Each catalogue code must exist. Cargo, centro de costo and dependencia must also
                // be active, and each has a separate message for "not found" and "inactive".
                if (bdGen.ValidarEmpleado(CodEmpleado) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El codigo del Empleado no existe");
                if (bdGen.ValidarVinculacion(NumVinculacion) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Numero de Vinculacion no existe, NumVinculacion=" + NumVinculacion.ToString());
                if (bdGen.ValidarEsquema(CodEsquema) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Esquema no existe, CodEsquema=" + CodEsquema.ToString());
                if (bdGen.ValidarCargoEmpresa(CodCargoEmpresa) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Cargo Empresa no existe, CodCargoEmpresa=" + CodCargoEmpresa);
                if (bdGen.ValidarCargoEmpresaActivo(CodCargoEmpresa) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Cargo Empresa ingresado se encuentra inactivo, CodCargoEmpresa=" + CodCargoEmpresa);
                if (bdGen.ValidarNivelContratacion(CodNivelContratacion) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El NivelContratacion no existe, CodNivelContratacion=" + CodNivelContratacion.ToString());
                if (bdGen.ValidarFrecuencia(CodFrecuencia) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Frecuencia de pago no existe, CodFrecuencia=" + CodFrecuencia.ToString());
                if (bdGen.ValidarDedicacionLaboral(CodDedicacionLaboral) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Dedicacion Laboral no existe, CodDedicacionLaboral=" + CodDedicacionLaboral.ToString());
                if (bdGen.ValidarCentroCosto(CodCentroCosto) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Centro Costo no existe, CodCentroCosto=" + CodCentroCosto);
                if (bdGen.ValidarCentroCostoActivo(CodCentroCosto) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Centro Costo ingresado se encuentra inactivo, CodCentroCosto=" + CodCentroCosto);
                if (bdGen.ValidarTurno(CodTurno) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El turno no existe, CodTurno=" + CodTurno.ToString());
                if (bdGen.ValidarSituacionLaboral(CodSituacionLaboral) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Situacion Laboral  no existe, CodSituacionLaboral=" + CodSituacionLaboral.ToString());
                if (bdGen.ValidarGrupoRiesgo(CodGrupoRiesgo) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Grupo Riesgo no existe, CodGrupoRiesgo=" + CodGrupoRiesgo.ToString());
                if (bdGen.ValidarSucursal(CodSucursal) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Sucursal no existe, CodSucursal=" + CodSucursal.ToString());
                if (bdGen.ValidarDependencia(CodDependencia) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Dependencia no existe, CodDependencia=" + CodDependencia);

                string ValDependencia = bdGen.ValidaDependenciaActiva(CodDependencia);
                if (string.IsNullOrEmpty(ValDependencia))
                    throw new ApplicationException(CodEmpleado.ToString() + " - La Dependencia ingresada se encuentra inactiva, CodDependencia=" + CodDependencia);
                if (bdGen.ValidarManejaPuntos(ManejaPuntos) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Valor de Maneja Puntos no es valido  ,ManejaPuntos=" + ManejaPuntos);
                if (bdGen.ValidarArea(CodArea) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Area no es existe, CodArea=" + CodArea.ToString());
                if (bdGen.ValidarVinculacionNovedad(CodVinculacionNovedad) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Vinculacion Novedad no es existe, CodVinculacionNovedad=" + CodVinculacionNovedad.ToString());
                if (bdGen.ValidarCiudad(CodCiudadUbicacionLaboral) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Ciudad Laboral no es existe, CodCiudadUbicacionLaboral=" + CodCiudadUbicacionLaboral.ToString());
                // Only the four TipoReg values 1, 2, 3 and 4 are accepted. Any other number,
                // including fractions, is rejected.
                if ((TipoReg != 2) && (TipoReg != 1) && (TipoReg != 4) && (TipoReg != 3)) throw new ApplicationException(CodEmpleado.ToString() + " - El tipo de Registro es Invalido o no es existe, TipoReg=" + TipoReg.ToString());
                if (bdGen.ValidarVinculacionNovedad(CodVinculacionNovedad) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Vinculacion Novedad no es existe, CodVinculacionNovedad=" + CodVinculacionNovedad.ToString());
                if (bdGen.ValidarVinculacionTipo(CodVinculacionTipo) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Vinculacion Tipo no es existe, CodVinculacionTipo=" + CodVinculacionTipo.ToString());
                if (bdGen.ValidarGrado(Grado) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El grado no existe, Grado=" + Grado);


                // The monthly hours must match what the dedication allows, with both passed as
                // strings to the data layer.
                if (bdVinculacionDet.ValidaHorasMesconDedicacion(CodDedicacionLaboral.ToString(), HorasTrab.ToString()) == false) throw new ApplicationException(CodEmpleado.ToString() + " - Las Horas trabajadas no corresponden a la dedicacion ingresada, HorasMes=" + HorasTrab.ToString() + ", CodDedicacion=" + CodDedicacionLaboral.ToString());
                // When present, the liquidation start may not come before FechaIni. Equal dates
                // are allowed.
                if (FechaIniLiq != DBNull.Value && FechaIni > (DateTime)FechaIniLiq) throw new ApplicationException(CodEmpleado.ToString() + " - La fecha Inicial es Mayor a la Fecha Inicio Liquidacion");
                // A non-blank FechaFin is parsed with ConvertirFecha, so a badly formatted end
                // date fails here with its own message before the ordering test.
                if (FechaFin != DBNull.Value && !string.IsNullOrWhiteSpace(FechaFin.ToString()) && (FechaIni > ConvertirFecha(FechaFin.ToString(), "Fecha Fin", CodEmpleado.ToString()))) throw new ApplicationException(CodEmpleado.ToString() + " - La fecha Inicial es Mayor a la Fecha Final");

                decimal RegistrosEducador = 0;

                using (VinculacionDetBD bdtVinDet = new VinculacionDetBD(Motor))
                {
                    // A non-zero count from ValidaEducador marks the esquema as a teaching one.
                    // Only then are the four education fields required, numeric and found in their
                    // catalogues.
                    RegistrosEducador = bdtVinDet.ValidaEducador(CodEsquema);
                }
                if (RegistrosEducador != 0)
                {
                    // The area educativa is checked in two steps: presence and numeric form first,
                    // then existence, so decimal.Parse only runs on a numeric string.
                    if (CodAreaEducativa == DBNull.Value || CodAreaEducativa.ToString() == "" || Validar.EsNumero(CodAreaEducativa.ToString()) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Area Educativa no existe ");
                    if (bdGen.ValidarAreaEducativa(decimal.Parse(CodAreaEducativa.ToString())) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Area Educativa no existe , CodAreaEducativa=" + decimal.Parse(CodAreaEducativa.ToString()).ToString());
                    if (CodAreaEducativaTecnica == DBNull.Value || string.IsNullOrWhiteSpace(CodAreaEducativaTecnica.ToString()) || Validar.EsNumero(CodAreaEducativaTecnica.ToString()) == false || bdGen.ValidarAreaEducativaTecnica(decimal.Parse(CodAreaEducativaTecnica.ToString())) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Area Educativa Tecnica no existe, CodAreaEducativaTecnica=" + CodAreaEducativaTecnica);
                    if (CodNivelEducacion == DBNull.Value || string.IsNullOrWhiteSpace(CodNivelEducacion.ToString()) || Validar.EsNumero(CodNivelEducacion.ToString()) == false || bdGen.ValidarNivelEducacion(decimal.Parse(CodNivelEducacion.ToString())) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Nivel Educacion no existe, CodNivelEducacion=" + CodNivelEducacion);
                    if (CodNivelDicta == DBNull.Value || string.IsNullOrWhiteSpace(CodNivelDicta.ToString()) || Validar.EsNumero(CodNivelDicta.ToString()) == false || bdGen.ValidarNivelDicta(decimal.Parse(CodNivelDicta.ToString())) == false) throw new ApplicationException(CodEmpleado.ToString() + " - El Nivel Dicta no es existe, CodNivelDicta=" + CodNivelDicta);

                }

                int EsEncargo = 0;

                using (VinculacionDetBD bld = new VinculacionDetBD(Motor))
                {
                    // The laboral situation type is read as an integer of bits. Bit 4 makes a
                    // valid RefNumVinculacion mandatory.
                    EsEncargo = bld.TipoSituacionLaboral(CodSituacionLaboral);
                }
                // Inside this block, the || chain stops at the first failing condition, so
                // EsNumero is tested before decimal.Parse and ValidarVinculacion run.
                if ((EsEncargo & 4) == 4)
                {
                    if (RefNumVinculacion == DBNull.Value || string.IsNullOrWhiteSpace(RefNumVinculacion.ToString()) || Validar.EsNumero(RefNumVinculacion.ToString()) == false || bdGen.ValidarVinculacion(decimal.Parse(RefNumVinculacion.ToString())) == false) throw new ApplicationException(CodEmpleado.ToString() + " - La Vinculacion de Referencia no existe , RefNumVinculacion=" + RefNumVinculacion);
                }

                // With configuration 6020 set to "S", a numeric reference vinculación is followed
                // to its employee in order to find an occurrence code.
                if (Motor.LeerConfiguracion(6020, "N") == "S")
                {
                    using (VinculacionBD bdVin = new VinculacionBD(Motor))
                    {
                        if (RefNumVinculacion != null && RefNumVinculacion != DBNull.Value && !RefNumVinculacion.ToString().Equals(string.Empty) && EVROLIN.HG.Comun.Validar.EsNumero(RefNumVinculacion.ToString()))
                        {
                            // A return value of 0 means the reference vinculación has no employee,
                            // and the record is rejected.
                            CodEmpleadoRef = bdVin.ObtenerCodEmpleado(decimal.Parse(RefNumVinculacion.ToString()));
                            if (CodEmpleadoRef == 0) throw new ApplicationException("RefNumvinculacion no válida");
                       
                            using (VinculacionDetPrc vinPrc = new VinculacionDetPrc(Motor))
                            {
                                // decimal.MinusOne means "none found". The reserved occurrence is
                                // preferred, the vinculación's occurrence is the fallback, and the
                                // ref value is only overwritten when one of them is found.
                                decimal objCodOcurrenciaRef = vinPrc.ObtenerCodOcurrenciaReservada(Convert.ToDecimal(CodEmpleadoRef));                            
                                if (objCodOcurrenciaRef.Equals(decimal.MinusOne))
                                    objCodOcurrenciaRef = vinPrc.ObtenerCodOcurrenciaVinculacion(Convert.ToDecimal(CodEmpleadoRef), false);

                                if (!objCodOcurrenciaRef.Equals(decimal.MinusOne))
                                    CodOcurrenciaRef = objCodOcurrenciaRef.ToString();
                            }
                        }
                    }

                }

                // With configuration 6500 set to "S", the position must be sent, numeric, existing
                // and unoccupied. It must also be available, and it must belong to the same
                // dependencia and cargo as the record.
                if (Motor.LeerConfiguracion(6500, "N").Equals("S"))
                {
                    // DBNull turns into an empty string, so the whitespace test already rejects it
                    // before the Equals check is reached.
                    if (string.IsNullOrWhiteSpace(CodPosicion.ToString()) || CodPosicion.Equals(DBNull.Value))
                    {
                        throw new ApplicationException("El campo CodPosicion es obligatorio");
                    }
                    if (!Validar.EsNumero(CodPosicion.ToString()))
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - El código de la posición ingresada No es válido, CodPosicion = {0}", CodPosicion));
                    if (!bdGen.ValidarPosicionExiste(decimal.Parse(CodPosicion.ToString())))
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - El código de la posición ingresada No existe, CodPosicion = {0}", CodPosicion));
                    if (bdGen.ValidarPosicionOcupada(decimal.Parse(CodPosicion.ToString())))
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - El código de la posición a ingresar se encuentra ocupado, CodPosicion = {0}", CodPosicion));

                    // ValidarPosicion returns the named column of the position as text. A blank
                    // result for "CODPOSICION" means the position is not available.
                    string sValidaPosicion = bdGen.ValidarPosicion(decimal.Parse(CodPosicion.ToString()), "CODPOSICION", decimal.Zero, decimal.Zero, true);
                    if (string.IsNullOrWhiteSpace(sValidaPosicion))
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - El campo CodPosicion seleccionado no está disponible o no existe, CodPosicion = {0}", CodPosicion));

                    string sValidaDependenciaPosicion = bdGen.ValidarPosicion(decimal.Parse(CodPosicion.ToString()), "CODDEPENDENCIA", decimal.Zero, decimal.Zero, true);
                    // The comparisons are ordinal string equality. The stored dependencia and
                    // cargo must match the sent codes character for character, including padding
                    // or leading zeros.
                    if (sValidaDependenciaPosicion != CodDependencia.ToString())
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - La dependencia No se encuentra relacionada a la posición ingresada, CodPosicion = {0}", CodPosicion));

                    string sValidaCargoPosicion = bdGen.ValidarPosicion(decimal.Parse(CodPosicion.ToString()), "CODCARGO", decimal.Zero, decimal.Zero, true);
                    if (sValidaCargoPosicion != CodCargoEmpresa.ToString())
                        throw new ApplicationException(CodEmpleado.ToString() + string.Format(" - El cargo No se encuentra relacionado a la posición ingresada, CodPosicion = {0}", CodPosicion));
                }
                
                using (VinculacionDetBD bld = new VinculacionDetBD(Motor))
                {
                    // FechaIni must fall within the employment period: not before company entry,
                    // and not after the retirement date. The retirement check is skipped when
                    // FechaRetiro equals the fixed 1900 value built on this line.
                    DateTime FechaIngresoEmpresa = bld.FechaIngresoEmpresa(NumVinculacion);
                    DateTime FechaRetiro = bld.ObtenerFechaRetiro(NumVinculacion);
                    if (FechaIni < FechaIngresoEmpresa) throw new ApplicationException(CodEmpleado.ToString() + " - No se puede Ingresar Novedad por que la Fecha Inicial es Menor a la Fecha  de Ingreso a la Empresa.");
                    if (FechaRetiro != new DateTime(1900, 1, 1) && FechaIni > FechaRetiro) throw new ApplicationException(CodEmpleado.ToString() + " - No se puede Ingresar Novedad por que la Fecha Inicial es Mayor a la Fecha  de Retiro.");
                    // When the laboral situation fails its configuration check, the record must
                    // carry a reference vinculación.
                    if (!bld.ValidaSituacionLaboralConConfig(CodSituacionLaboral.ToString()) && RefNumVinculacion == DBNull.Value) throw new ApplicationException(CodEmpleado.ToString() + " - El campo RefNumVinculacion es obligatorio para este caso de situacion laboral");
                }
                // The last check rejects a duplicate: same vinculación, start date, novelty code
                // and origin.
                if (bdGen.ExisteRegistroVinculacionDet(NumVinculacion, FechaIni, CodVinculacionNovedad, Origen) == true)
                    throw new ApplicationException(CodEmpleado.ToString() + " - Este registro ya existe.");
            }
        }

        /// <summary>
        /// Forwards an update straight to the data layer with no validation, adding two empty
        /// strings for its last two arguments.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal VinculacionDet, decimal NumVinculacion, object FechaIniLiq, object FechaFinLiq, object FechaLiqRetroActivo, object FechaIni, object FechaFin,
                             decimal CodEsquema, string CodCargoEmpresa, decimal CodNivelContratacion, decimal CodFrecuencia, decimal CodDedicacionLaboral, string CodCentroCosto, decimal Basico,
                             decimal CodTurno, decimal CodSituacionLaboral, object CodEncargo, object BasicoEncargo, decimal CodGrupoRiesgo, object CodSucursal, string CodDependencia, string ManejaPuntos,
                              decimal CodVinculacionNovedad, decimal CodArea, decimal CodCiudadUbicacionLaboral, decimal TipoReg, object RefNumVinculacion, decimal RealVinculacionDet, object RefVinculacionDet,
                             object CodAreaEducativa, object CodAreaEducativaTecnica, object CodNivelEducacion, object CodNivelDicta, decimal CodVinculacionTipo,
                             object Obs, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, DateTime FechaCreacion, string Usuario, decimal HorasTrab,
                             string Grado, object GradoEncargo)
        {
            bdVinculacionDet.Actualizar(CodEmpleado, VinculacionDet, NumVinculacion, FechaIniLiq, FechaFinLiq, FechaLiqRetroActivo, FechaIni, FechaFin,
                             CodEsquema, CodCargoEmpresa, CodNivelContratacion, CodFrecuencia, CodDedicacionLaboral, CodCentroCosto, Basico,
                             CodTurno, CodSituacionLaboral, CodEncargo, BasicoEncargo, CodGrupoRiesgo, CodSucursal, CodDependencia, ManejaPuntos,
                              CodVinculacionNovedad, CodArea, CodCiudadUbicacionLaboral, TipoReg, RefNumVinculacion, RealVinculacionDet, RefVinculacionDet,
                             CodAreaEducativa, CodAreaEducativaTecnica, CodNivelEducacion, CodNivelDicta, CodVinculacionTipo,
                             Obs, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, FechaCreacion, Usuario, HorasTrab, Grado, GradoEncargo, "", "");
        }
        /// <summary>
        /// Deletes one detail record through the shared data layer, with no checks.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal VinculacionDet)
        {
            bdVinculacionDet.Borrar(NumVinculacion, VinculacionDet);
        }
        /// <summary>
        /// Tells whether planta control applies to an origin. Configuration 804 must be "S".
        /// Origins "6" and "8" only count when configuration 811 is also "S".
        /// </summary>
        public bool ValidarPlantaAutorizada(string Origen)
        {
            bool FlagPlantaAprobados = false;
            if (Motor.LeerConfiguracion(811, "N") == "S") FlagPlantaAprobados = true;
            // Example: with 804 "S" and 811 "N", origin "3" gives true and origin "6" gives false.
            // With 804 anything other than "S", every origin gives false.
            if (Motor.LeerConfiguracion(804, "N") == "S" && ((Origen != "6" && Origen != "8") || (FlagPlantaAprobados && (Origen == "6" || Origen == "8")))) return true; else return false;
        }

        /// <summary>
        /// Reads a date laid out as day, month and year at fixed positions: characters 0–1, 3–4 and
        /// 6–9. The separator characters are never checked.
        /// </summary>
        public DateTime ConvertirFecha(string Dato, string Campo, string Codempleado)
        {
            int Dia = 0;
            int Mes = 0;
            int Ano = 0;

            try
            {
                // A non-numeric part leaves its value at 0, and a too-short string makes Substring
                // throw. The DateTime constructor also rejects day, month or year 0 and impossible
                // days, so every such failure ends in the catch.
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(0, 2))) Dia = (int.Parse(Dato.Substring(0, 2)));
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(3, 2))) Mes = (int.Parse(Dato.Substring(3, 2)));
                if (EVROLIN.HG.Comun.Validar.EsNumero(Dato.Substring(6, 4))) Ano = (int.Parse(Dato.Substring(6, 4)));
                DateTime FechaReturno = new DateTime(Ano, Mes, Dia);
                return FechaReturno;
            }
            catch
            {
                // Every parsing failure turns into one message naming the employee and the field,
                // with the original exception discarded.
                throw new ApplicationException(Codempleado + " - " + Campo + " no es valida");
            }

        }

        /// <summary>
        /// Checks planta capacity for an insert. The T_REF_GENVACANTETEMP and T_REF_OCUVACANTETEMP
        /// parameters hide the constants with the same names, so the values passed in are used,
        /// while T_REF_ADECUAMSIMULT still reads the constant.
        /// </summary>
        public bool ValidarPlantaAutorizadaModoI(string CodDependencia, string CodCargoEmpresa, string Fecha, int TipoReferencia, int T_REF_GENVACANTETEMP, int T_REF_OCUVACANTETEMP, decimal NumVinculacion)
        {
            decimal CargosAprobados = 0;
            decimal CargosAsignados = 0;
            using (ClasesGeneralesBD bdGen = new ClasesGeneralesBD(Motor))
            {
                // A generate-temporary reference without the occupy bit always passes, because it
                // creates a vacancy instead of using one.
                if (((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP) && !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)) return true;
                // A simultaneous-adjustment reference passes only when no record of that type
                // already exists for the dependencia and cargo on that date, otherwise it throws.
                if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                {
                    CargosAsignados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_ADECUAMSIMULT);
                    if (CargosAsignados > decimal.Zero) throw new ApplicationException("ya existe un CodCargoEmpresa: " + CodCargoEmpresa + " de la Dependencia: " + CodDependencia + " que esta en intercambio");
                    return true;
                }


                // Occupying a temporary vacancy compares against generated temporary vacancies
                // plus those from incapacity and vacation. Assigned counts only the occupy-type
                // records.
                if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
                {
                    CargosAprobados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_GENVACANTETEMP);
                    CargosAprobados += bdGen.VacantesTempxIncapacidad(CodDependencia, CodCargoEmpresa, Fecha);
                    CargosAprobados += bdGen.VacantesTempxVacaciones(CodDependencia, CodCargoEmpresa, Fecha);
                    CargosAsignados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_OCUVACANTETEMP);
                }
                else
                {
                    // Ordinary references compare approved posts with assigned posts. The
                    // vinculación is passed so the data layer can treat it apart from the others.
                    CargosAprobados = bdGen.NumeroCargosAprobados(CodDependencia, CodCargoEmpresa, Fecha);
                    CargosAsignados = bdGen.NumeroCargosAsignados(CodDependencia, CodCargoEmpresa, Fecha, NumVinculacion);
                }

                // The check passes only if one more assignment still fits. For example, 3 approved
                // and 3 assigned gives 3 < 4, so false, while 3 approved and 2 assigned gives
                // true.
                if (CargosAprobados < CargosAsignados + 1) return false;
                return true;
            }
        }

        /// <summary>
        /// Update version of the planta check. It only recounts when the record's stored cargo or
        /// dependencia differs from the new one, so an edit that keeps both always passes.
        /// </summary>
        public bool ValidarPlantaAutorizadaModoU(decimal NumVinculacion, decimal VinculacionDet, string CodDependencia, string CodCargoEmpresa, string Fecha, int TipoReferencia, int T_REF_GENVACANTETEMP, int T_REF_OCUVACANTETEMP)
        {
            decimal CargosAprobados = 0;
            decimal CargosAsignados = 0;
            string CodCargoOrigen = "";
            string CodDependenciaOrigen = "";
            // The filter is built by joining the two decimals into the text. Both LeerEscalar
            // calls read the stored values of the record being edited.
            string Filtro = " NumVinculacion=" + NumVinculacion.ToString() + " and VinculacionDet=" + VinculacionDet.ToString();
            CodCargoOrigen = Motor.LeerEscalar("CodCargoEmpresa", "VinculacionDet_TPP", Filtro, "").ToString();
            CodDependenciaOrigen = Motor.LeerEscalar("CodDependencia", "VinculacionDet_TPP", Filtro, "").ToString();
            if (CodCargoOrigen != CodCargoEmpresa || CodDependenciaOrigen != CodDependencia)
            {
                using (ClasesGeneralesBD bdGen = new ClasesGeneralesBD(Motor))
                {
                    // Same decision order as ModoI. The only difference is that ordinary assigned
                    // posts are counted with 0 instead of a vinculación number.
                    if (((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP) && !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)) return true;
                    if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                    {
                        CargosAsignados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_ADECUAMSIMULT);
                        if (CargosAsignados > decimal.Zero) throw new ApplicationException("ya existe un CodCargoEmpresa:" + CodCargoEmpresa + " de la Dependencia:" + CodDependencia + " que esta en intercambio");
                        return true;
                    }

                    if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
                    {
                        CargosAprobados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_GENVACANTETEMP);
                        CargosAprobados += bdGen.VacantesTempxIncapacidad(CodDependencia, CodCargoEmpresa, Fecha);
                        CargosAprobados += bdGen.VacantesTempxVacaciones(CodDependencia, CodCargoEmpresa, Fecha);
                        CargosAsignados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha, T_REF_OCUVACANTETEMP);
                    }
                    else
                    {
                        CargosAprobados = bdGen.NumeroCargosAprobados(CodDependencia, CodCargoEmpresa, Fecha);
                        CargosAsignados = bdGen.NumeroCargosAsignados(CodDependencia, CodCargoEmpresa, Fecha, 0);
                    }
                    if (CargosAprobados < CargosAsignados + 1) return false;
                    return true;

                }
            }
            else return true;
        }

        /// <summary>
        /// Opens a transaction unless the provider is EntityFramework, then blocks further rows for
        /// an employee once a caller reports a failure. A row for the same employee as the previous
        /// call is rejected when FlagTransaccion is false, and the code is recorded for the next
        /// comparison.
        /// </summary>
        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {

            // The transaction is opened before the rejection check, so a rejected row still leaves
            // a transaction started on Motor.
            if ((Motor.Certificado.ProveedorBD == EnumProveedorBD.EntityFramework) == false) Motor.BeginTransaction();

            if (sFlagCodEmpleado == CodEmpleado && FlagTransaccion == false) throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");
            if (sFlagCodEmpleado != CodEmpleado) FlagTransaccion = true;
            // Updated on every call that does not throw, so the comparison is always against the
            // most recently accepted employee.
            sFlagCodEmpleado = CodEmpleado;

        }

        /// <summary>
        /// Variant of the planta check that uses occupancy and vacancy counts. Only references with
        /// the generate-temporary or occupy-temporary bit are checked, and every other reference
        /// passes at once.
        /// </summary>
        public bool ValidarPlantaAutorizadaII(decimal NumVinculacion, string CodDependencia, string CodDependenciaEmpleado, string CodCargoEmpresa, DateTime Fecha, int TipoReferencia)
        {
            decimal TotalAprobados = 0;
            decimal TotalOcupados = 0;
            decimal TotalVacantes = 0;
            decimal AumVacantePorEmpleado = 0;


            if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP || (TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)
            {
                using (VinculacionDetBD bld = new VinculacionDetBD(Motor))
                {
                    // Unlike ModoI, the simultaneous-adjustment test comes first here. A reference
                    // with that bit is judged only on whether an intercambio already exists.
                    if ((TipoReferencia & T_REF_ADECUAMSIMULT) == T_REF_ADECUAMSIMULT)
                    {
                        using (ClasesGeneralesBD bdGen = new ClasesGeneralesBD(Motor))
                        {
                            TotalAprobados = bdGen.NumCargosxTipoReferencia(CodDependencia, CodCargoEmpresa, Fecha.ToShortDateString(), T_REF_ADECUAMSIMULT);
                        }
                        if (TotalAprobados > decimal.Zero) throw new ApplicationException("Ya existe un CodCargoEmpresa: " + CodCargoEmpresa + " de la Dependencia: " + CodDependencia + " que esta en intercambio");
                        return true;
                    }

                    // Generate-temporary without occupy passes. Any case that reaches the
                    // comparison below therefore has the occupy bit set.
                    if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP && !((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)) return true;

                    if ((TipoReferencia & T_REF_OCUVACANTETEMP) == T_REF_OCUVACANTETEMP)//Ocupar Vacante Temporal
                    {
                        // Approved posts come from occurrences for the dependencia and cargo, and
                        // the occupied and vacant counts are taken for the same date.
                        TotalAprobados = bld.OcurrenciaXDependenciaCargoEmpresa(CodDependencia, CodCargoEmpresa, Fecha);
                        TotalOcupados = bld.NumeroOcupadosPlanta(NumVinculacion, CodDependencia, CodCargoEmpresa, Fecha);
                        TotalVacantes = bld.NumeroVacantesPlanta(NumVinculacion, CodDependencia, CodCargoEmpresa, Fecha);
                    }

                    // One extra vacancy is allowed when the reference also generates a temporary
                    // vacancy and the dependencia is the employee's own.
                    if ((TipoReferencia & T_REF_GENVACANTETEMP) == T_REF_GENVACANTETEMP && CodDependencia == CodDependenciaEmpleado) AumVacantePorEmpleado = 1;
                    // Example: 5 approved, 6 occupied and 1 vacant gives 5 > 5, so false. With the
                    // extra vacancy it becomes 5 > 4, so true.
                    if (TotalAprobados > TotalOcupados - TotalVacantes - AumVacantePorEmpleado) return true;
                    return false;
                }
            }
            else return true;

        }

        /// <summary>
        /// True when the detail record exists with TipoReg 4, which is the value Insertar leaves
        /// unconfirmed.
        /// </summary>
        public bool EsRegistroNoConfirmado(decimal NumVinculacion, decimal VinculacionDet)
        {
            // Numbers are embedded through Motor.Sql.Numero, so the query only ever contains
            // formatted decimals, never free text.
            string sSql = "SELECT 'X' FROM VinculacionDet_TPP vd WHERE TipoReg = " + Motor.Sql.Numero(new decimal(4)) +
                " AND NumVinculacion = " + Motor.Sql.Numero(NumVinculacion) + " AND VinculacionDet = " + Motor.Sql.Numero(VinculacionDet);
            object o = Motor.LeerEscalar(sSql, DBNull.Value);

            // LeerEscalar returns the given DBNull default when no row matches, so any returned
            // value means the record exists.
            if (o != DBNull.Value)
                return true;
            else
                return false;    
        }


        /// <summary>
        /// Prorates the monthly basic salary by hours when configuration 1100 is "S". Example: with
        /// configuration 1084 = 240, BasicoMes 2400000 and HorasMes 120, the result is 1200000.
        /// </summary>
        public decimal BasicoMesCalculado(decimal HorasMes, decimal BasicoMes)
        {
            decimal Basico;
            decimal BasicoMesCNH;

            // Configuration 1084 is parsed on every call, even when 1100 is not "S", so a
            // non-numeric value throws either way. A value of 0 only fails, by division, when
            // proration is active.
            BasicoMesCNH = decimal.Parse(Motor.LeerConfiguracion(1084, "N"));
            if (Motor.LeerConfiguracion(1100, "N").Equals("S") == true)
                Basico = (BasicoMes / BasicoMesCNH) * HorasMes;
            else
                Basico = BasicoMes;

            return Basico;
        }

        /// <summary>
        /// Tells whether a cargo code appears in a comma-separated configuration list. The
        /// comparison is exact and nothing is trimmed, so in "A, B" the second entry is " B" and
        /// does not match "B".
        /// </summary>
        public bool ValidarCargosParaAreaEducativa(string CodCargoEmpresa, string ValoresConfiguracion)
        {
            string[] Lista = ValoresConfiguracion.Split(',');
            bool flag = false;

            foreach (string CardoEmpr in Lista)
            {
                if (CodCargoEmpresa == CardoEmpr)
                {
                    flag = true;
                    break;
                }

            }
            return flag;
        }

        /// <summary>
        /// Returns the education level hierarchy for one detail record, read through the shared
        /// data layer.
        /// </summary>
        public decimal ObtenerJerarquiaNivelEdu(decimal NumVinculacion, decimal VinculacionDet)
        {
            return bdVinculacionDet.JerarquiaNivelEducacion(NumVinculacion, VinculacionDet);
        }
        #endregion


    }
}
