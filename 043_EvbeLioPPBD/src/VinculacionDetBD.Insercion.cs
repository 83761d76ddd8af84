/*
 * Writes detail rows of an employee's VinculacionDet through commands held by the class. The two
 * Insertar overloads and Actualizar follow the same path. Each checks the table permission and the
 * employee permission, binds every column into dcIns or dcUpd through Motor.ValorParam, and runs
 * the command. It then reselects the row with Seleccionar so that dsVinculacionDetAuditoria holds
 * it for the JSON audit trail. Inserts with a position also update that position's state through
 * ClasesGeneralesBD. Updates capture the row before and after the change, mark monitoring, open an
 * automatic escalation and record both snapshots in the audit trail.
 */
using System;
using System.Web.UI;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using EnumMotivoEscalamiento = FendaNo.Modelo.PE.EnumMotivoEscalamiento;
using EnumTipoOrigenEscalamiento = FendaNo.Modelo.PE.EnumTipoOrigenEscalamiento;


namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Clase base que implementa el acceso a los datos de VinculacionDet
    /// </summary>
    public partial class VinculacionDetBD : BaseBD
    {
        #region Constructores

        #endregion


        #region Métodos

        /// <summary>
        /// Agrega un nuevo
        /// </summary>
        public void Insertar(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, Object FechaIniLiq, Object FechaFinLiq, Object FechaLiqRetroActivo, Object FechaIni, Object FechaFin, Decimal CodEsquema, String CodCargoEmpresa, Decimal CodNivelContratacion, Decimal CodFrecuencia, Decimal CodDedicacionLaboral, String CodCentroCosto, Decimal Basico, Decimal CodTurno, Decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, Object CodSucursal, String CodDependencia, String ManejaPuntos, Decimal CodVinculacionNovedad, Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg, Object RefNumVinculacion, Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica, Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion, String Usuario, Decimal HorasTrab, Decimal Origen, Object DetOrigen, Object DetOrigen2, String Grado, Object GradoEncargo, Object codOcurrencia, string codOcurrenciaRef = "", object codPosicion = null)
        {
            // Se verifica los permisos
            Motor.Seguridad.Permiso("VinculacionDet", "I");
            // Both permission checks run before any parameter is bound or the command is executed,
            // so nothing reaches the database unless both return normally.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // Each column of the insert command is bound by name, one call per column.
            // Object-typed arguments are passed as received, so callers must already supply
            // DBNull.Value where they want a null.
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcIns, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcIns, "FechaLiqRetroActivo", FechaLiqRetroActivo);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcIns, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcIns, "CodNivelContratacion", CodNivelContratacion);
            Motor.ValorParam(dcIns, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcIns, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcIns, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcIns, "Basico", Basico);
            Motor.ValorParam(dcIns, "CodTurno", CodTurno);
            Motor.ValorParam(dcIns, "CodSituacionLaboral", CodSituacionLaboral);
            Motor.ValorParam(dcIns, "CodEncargo", CodEncargo);
            Motor.ValorParam(dcIns, "BasicoEncargo", BasicoEncargo);
            Motor.ValorParam(dcIns, "CodGrupoRiesgo", CodGrupoRiesgo);
            Motor.ValorParam(dcIns, "CodSucursal", CodSucursal);
            Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcIns, "ManejaPuntos", ManejaPuntos);
            Motor.ValorParam(dcIns, "CodVinculacionNovedad", CodVinculacionNovedad);
            Motor.ValorParam(dcIns, "CodArea", CodArea);
            Motor.ValorParam(dcIns, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
            Motor.ValorParam(dcIns, "TipoReg", TipoReg);
            Motor.ValorParam(dcIns, "RefNumVinculacion", RefNumVinculacion);
            Motor.ValorParam(dcIns, "RealVinculacionDet", RealVinculacionDet);
            Motor.ValorParam(dcIns, "RefVinculacionDet", RefVinculacionDet);
            Motor.ValorParam(dcIns, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcIns, "CodAreaEducativaTecnica", CodAreaEducativaTecnica);
            Motor.ValorParam(dcIns, "CodNivelEducacion", CodNivelEducacion);
            Motor.ValorParam(dcIns, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcIns, "CodVinculacionTipo", CodVinculacionTipo);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcIns, "Usuario", Usuario);
            Motor.ValorParam(dcIns, "HorasTrab", HorasTrab);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "DetOrigen2", DetOrigen2);
            Motor.ValorParam(dcIns, "Grado", Grado);
            Motor.ValorParam(dcIns, "GradoEncargo", GradoEncargo);
            // This overload takes no values for these three columns, so it always binds them as
            // DBNull.Value. The next overload binds them from its extra parameters.
            Motor.ValorParam(dcIns, "OtraAreaEducativaTecnica", DBNull.Value);
            Motor.ValorParam(dcIns, "CodDependenciaEncargo", DBNull.Value);
            Motor.ValorParam(dcIns, "CodCentroCostoEncargo", DBNull.Value);
            // codOcurrencia arrives as Object and is turned into text before the check. A value
            // Validar.EsNumero rejects is bound as DBNull.Value; an accepted one is converted and
            // bound as a decimal.
            if (!Validar.EsNumero(codOcurrencia.ToString())) { Motor.ValorParam(dcIns, "CodOcurrencia", DBNull.Value); }
            else { Motor.ValorParam(dcIns, "CodOcurrencia", Convert.ToDecimal(codOcurrencia)); }
            // codOcurrenciaRef follows the same rule, but it is already a string and is checked
            // directly. A value EsNumero does not accept becomes DBNull.Value.
            if (!Validar.EsNumero(codOcurrenciaRef)) { Motor.ValorParam(dcIns, "CodOcurrenciaRef", DBNull.Value); }
            else { Motor.ValorParam(dcIns, "CodOcurrenciaRef", Convert.ToDecimal(codOcurrenciaRef)); }

            // The position is bound only when it is neither null nor DBNull.Value and its text is
            // numeric. In that case the original object is passed as is, not converted. Any other
            // value stores a null position.
            if (codPosicion != DBNull.Value && codPosicion != null && Validar.EsNumero(codPosicion.ToString()))
                Motor.ValorParam(dcIns, "CodPosicion", codPosicion);
            else
                Motor.ValorParam(dcIns, "CodPosicion", DBNull.Value);

            // The insert runs only after every parameter, including the three conditional ones,
            // has been set on dcIns.
            Motor.EjecutarNoQuery(dcIns);

            // This repeats the condition used to bind CodPosicion, so the position state is
            // updated only when a position was actually stored with the new row.
            if (codPosicion != DBNull.Value && codPosicion != null && Validar.EsNumero(codPosicion.ToString()))
            {
                // The helper is built on the same Motor as this class, and the using block
                // disposes it once the position update returns.
                using (EvbeLio.PP.BD.ClasesGeneralesBD clases = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    // The position is converted through its text to a decimal here. Earlier it was
                    // bound to the command as the raw object.
                    clases.ActualizarEstadoPosicion(Convert.ToDecimal(codPosicion.ToString()));
                }
            }

            // Traer el registro insertado
            this.Seleccionar(NumVinculacion, VinculacionDet);

            // Crea pista de auditoria
            if (!Motor.TransaccionActiva)
            {
                // This overload writes the audit entry only when Motor reports no active
                // transaction. Inside a transaction the row is still inserted and reselected, but
                // no trail is recorded here. The serialization reads table VinculacionDet_TPP,
                // which is why Seleccionar is called just before it.
                String jsonReg = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
                // The entry is keyed by employee, module PP, table VinculacionDet and action I. It
                // carries the JSON of the reselected row.
                Motor.Auditoria.Pista(CodEmpleado, "PP", "VinculacionDet", "I", jsonReg);
            }
        }

        /// <summary>
        /// Agrega un nuevo
        /// </summary>
        public void Insertar(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, Object FechaIniLiq, Object FechaFinLiq, Object FechaLiqRetroActivo, Object FechaIni, Object FechaFin, Decimal CodEsquema, String CodCargoEmpresa, Decimal CodNivelContratacion, Decimal CodFrecuencia, Decimal CodDedicacionLaboral, String CodCentroCosto, Decimal Basico, Decimal CodTurno, Decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, Object CodSucursal, String CodDependencia, String ManejaPuntos, Decimal CodVinculacionNovedad, Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg, Object RefNumVinculacion, Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica, Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion, String Usuario, Decimal HorasTrab, Decimal Origen, Object DetOrigen, Object DetOrigen2, String Grado, Object GradoEncargo, Object OtraAreaEducativaTecnica, object CodDependenciaEncargo, object CodCentroCostoEncargo, string codOcurrencia = "", string codOcurrenciaRef = "", decimal? CodPosicion = null)
        {
            // Se verifica los permisos
            Motor.Seguridad.Permiso("VinculacionDet", "I");
            // Permissions are checked before anything else in this overload as well, including the
            // normalisation of CodActoAdministrativo on the next line.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // An administrative act whose text is empty is replaced with DBNull.Value, so a blank
            // value from the caller is stored as null rather than as an empty string.
            if (CodActoAdministrativo.ToString() == "") CodActoAdministrativo = DBNull.Value;


            // This overload binds the same columns as the first one. It also binds caller-supplied
            // values for OtraAreaEducativaTecnica, CodDependenciaEncargo and
            // CodCentroCostoEncargo, and it normalises RefVinculacionDet.
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcIns, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcIns, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcIns, "FechaLiqRetroActivo", FechaLiqRetroActivo);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcIns, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcIns, "CodNivelContratacion", CodNivelContratacion);
            Motor.ValorParam(dcIns, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcIns, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcIns, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcIns, "Basico", Basico);
            Motor.ValorParam(dcIns, "CodTurno", CodTurno);
            Motor.ValorParam(dcIns, "CodSituacionLaboral", CodSituacionLaboral);
            Motor.ValorParam(dcIns, "CodEncargo", CodEncargo);
            Motor.ValorParam(dcIns, "BasicoEncargo", BasicoEncargo);
            Motor.ValorParam(dcIns, "CodGrupoRiesgo", CodGrupoRiesgo);
            Motor.ValorParam(dcIns, "CodSucursal", CodSucursal);
            Motor.ValorParam(dcIns, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcIns, "ManejaPuntos", ManejaPuntos);
            Motor.ValorParam(dcIns, "CodVinculacionNovedad", CodVinculacionNovedad);
            Motor.ValorParam(dcIns, "CodArea", CodArea);
            Motor.ValorParam(dcIns, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
            Motor.ValorParam(dcIns, "TipoReg", TipoReg);
            Motor.ValorParam(dcIns, "RefNumVinculacion", RefNumVinculacion);
            Motor.ValorParam(dcIns, "RealVinculacionDet", RealVinculacionDet);
            // RefVinculacionDet is sent as null when it is null or when its text is empty or only
            // whitespace. For example, a value of " " is stored as DBNull.Value. Any other value
            // is passed through unchanged.
            Motor.ValorParam(dcIns, "RefVinculacionDet", RefVinculacionDet != null && !string.IsNullOrWhiteSpace(RefVinculacionDet.ToString()) ? RefVinculacionDet : DBNull.Value);
            Motor.ValorParam(dcIns, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcIns, "CodAreaEducativaTecnica", CodAreaEducativaTecnica);
            Motor.ValorParam(dcIns, "CodNivelEducacion", CodNivelEducacion);
            Motor.ValorParam(dcIns, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcIns, "CodVinculacionTipo", CodVinculacionTipo);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcIns, "Usuario", Usuario);
            Motor.ValorParam(dcIns, "HorasTrab", HorasTrab);
            Motor.ValorParam(dcIns, "Origen", Origen);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcIns, "DetOrigen2", DetOrigen2);
            Motor.ValorParam(dcIns, "Grado", Grado);
            Motor.ValorParam(dcIns, "GradoEncargo", GradoEncargo);
            // These three columns take whatever the caller passes, with no normalisation, unlike
            // the fixed nulls in the other overload and in Actualizar.
            Motor.ValorParam(dcIns, "OtraAreaEducativaTecnica", OtraAreaEducativaTecnica);
            Motor.ValorParam(dcIns, "CodDependenciaEncargo", CodDependenciaEncargo);
            Motor.ValorParam(dcIns, "CodCentroCostoEncargo", CodCentroCostoEncargo);
            // Both occurrence codes are strings in this overload. Each is bound as a decimal only
            // when Validar.EsNumero accepts it, otherwise as DBNull.Value.
            if (!Validar.EsNumero(codOcurrencia)) { Motor.ValorParam(dcIns, "CodOcurrencia", DBNull.Value); }
            else { Motor.ValorParam(dcIns, "CodOcurrencia", Convert.ToDecimal(codOcurrencia)); }
            if (!Validar.EsNumero(codOcurrenciaRef)) { Motor.ValorParam(dcIns, "CodOcurrenciaRef", DBNull.Value); }
            else { Motor.ValorParam(dcIns, "CodOcurrenciaRef", Convert.ToDecimal(codOcurrenciaRef)); }
            // A nullable position of null or 0 is stored as DBNull.Value. For example, CodPosicion
            // = 0 gives a null column, while CodPosicion = 42 binds 42.
            if (CodPosicion == 0 || CodPosicion == null) { Motor.ValorParam(dcIns, "CodPosicion", DBNull.Value); }
            else { Motor.ValorParam(dcIns, "CodPosicion", CodPosicion); }

            // The insert is executed only after all parameters are bound. The position state
            // update below depends on this row having been written first.
            Motor.EjecutarNoQuery(dcIns);

            // This check is the opposite of the binding condition above, so a position of 42 both
            // gets stored and triggers the state update, while 0 or null does neither.
            if (CodPosicion != 0 && CodPosicion != null)
            {
                using (EvbeLio.PP.BD.ClasesGeneralesBD clases = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                {
                    // Here the position is passed as the nullable's Value, which is safe only
                    // because the condition has just ruled out null.
                    clases.ActualizarEstadoPosicion(CodPosicion.Value);
                }
            }

            // Traer el registro insertado
            this.Seleccionar(NumVinculacion, VinculacionDet);

            // Crea pista de auditoria
            String jsonReg = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            // Unlike the first overload, this one records the insert audit entry whether or not a
            // transaction is active. It uses the row that Seleccionar has just loaded into
            // VinculacionDet_TPP.
            Motor.Auditoria.Pista(CodEmpleado, "PP", "VinculacionDet", "I", jsonReg);
        }

        /// <summary>
        /// Actualiza un registro
        /// </summary>
        public void Actualizar(Decimal CodEmpleado, Decimal VinculacionDet, Decimal NumVinculacion, Object FechaIniLiq, Object FechaFinLiq, Object FechaLiqRetroActivo, Object FechaIni, Object FechaFin, Decimal CodEsquema, String CodCargoEmpresa, Decimal CodNivelContratacion, Decimal CodFrecuencia, Decimal CodDedicacionLaboral, String CodCentroCosto, Decimal Basico, Decimal CodTurno, Decimal CodSituacionLaboral, Object CodEncargo, Object BasicoEncargo, Decimal CodGrupoRiesgo, Object CodSucursal, String CodDependencia, String ManejaPuntos, Decimal CodVinculacionNovedad, Decimal CodArea, Decimal CodCiudadUbicacionLaboral, Decimal TipoReg, Object RefNumVinculacion, Decimal RealVinculacionDet, Object RefVinculacionDet, Object CodAreaEducativa, Object CodAreaEducativaTecnica, Object CodNivelEducacion, Object CodNivelDicta, Decimal CodVinculacionTipo, Object Obs, Object CodActoAdministrativo, Object FechaActoAdministrativo, Object NumeroActoAdministrativo, DateTime FechaCreacion, String Usuario, Decimal HorasTrab, String Grado, Object GradoEncargo, string codOcurrencia = "", string codOcurrenciaRef = "")
        {
            // Se verifica los permisos
            Motor.Seguridad.Permiso("VinculacionDet", "U");
            // Updates require permission U on VinculacionDet plus permission on the employee, both
            // checked before any parameter is bound.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // This method has no Origen, DetOrigen or DetOrigen2 parameters, so none of them is
            // bound on dcUpd here.
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "VinculacionDet", VinculacionDet);
            Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcUpd, "FechaIniLiq", FechaIniLiq);
            Motor.ValorParam(dcUpd, "FechaFinLiq", FechaFinLiq);
            Motor.ValorParam(dcUpd, "FechaLiqRetroActivo", FechaLiqRetroActivo);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcUpd, "CodCargoEmpresa", CodCargoEmpresa);
            Motor.ValorParam(dcUpd, "CodNivelContratacion", CodNivelContratacion);
            Motor.ValorParam(dcUpd, "CodFrecuencia", CodFrecuencia);
            Motor.ValorParam(dcUpd, "CodDedicacionLaboral", CodDedicacionLaboral);
            Motor.ValorParam(dcUpd, "CodCentroCosto", CodCentroCosto);
            Motor.ValorParam(dcUpd, "Basico", Basico);
            Motor.ValorParam(dcUpd, "CodTurno", CodTurno);
            Motor.ValorParam(dcUpd, "CodSituacionLaboral", CodSituacionLaboral);
            Motor.ValorParam(dcUpd, "CodEncargo", CodEncargo);
            Motor.ValorParam(dcUpd, "BasicoEncargo", BasicoEncargo);
            Motor.ValorParam(dcUpd, "CodGrupoRiesgo", CodGrupoRiesgo);
            Motor.ValorParam(dcUpd, "CodSucursal", CodSucursal);
            Motor.ValorParam(dcUpd, "CodDependencia", CodDependencia);
            Motor.ValorParam(dcUpd, "ManejaPuntos", ManejaPuntos);
            Motor.ValorParam(dcUpd, "CodVinculacionNovedad", CodVinculacionNovedad);
            Motor.ValorParam(dcUpd, "CodArea", CodArea);
            Motor.ValorParam(dcUpd, "CodCiudadUbicacionLaboral", CodCiudadUbicacionLaboral);
            Motor.ValorParam(dcUpd, "TipoReg", TipoReg);
            Motor.ValorParam(dcUpd, "RefNumVinculacion", RefNumVinculacion);
            Motor.ValorParam(dcUpd, "RealVinculacionDet", RealVinculacionDet);
            Motor.ValorParam(dcUpd, "RefVinculacionDet", RefVinculacionDet);
            Motor.ValorParam(dcUpd, "CodAreaEducativa", CodAreaEducativa);
            Motor.ValorParam(dcUpd, "CodAreaEducativaTecnica", CodAreaEducativaTecnica);
            Motor.ValorParam(dcUpd, "CodNivelEducacion", CodNivelEducacion);
            Motor.ValorParam(dcUpd, "CodNivelDicta", CodNivelDicta);
            Motor.ValorParam(dcUpd, "CodVinculacionTipo", CodVinculacionTipo);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumeroActoAdministrativo", NumeroActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaCreacion", FechaCreacion);
            Motor.ValorParam(dcUpd, "Usuario", Usuario);
            Motor.ValorParam(dcUpd, "HorasTrab", HorasTrab);
            Motor.ValorParam(dcUpd, "Grado", Grado);
            Motor.ValorParam(dcUpd, "GradoEncargo", GradoEncargo);
            // The three columns tied to the assignment are always bound as DBNull.Value by this
            // method.
            Motor.ValorParam(dcUpd, "OtraAreaEducativaTecnica", DBNull.Value);
            Motor.ValorParam(dcUpd, "CodDependenciaEncargo", DBNull.Value);
            Motor.ValorParam(dcUpd, "CodCentroCostoEncargo", DBNull.Value);
            // The occurrence codes follow the same rule as in the inserts: a numeric text becomes
            // a decimal, and anything EsNumero rejects becomes DBNull.Value.
            if (!Validar.EsNumero(codOcurrencia)) { Motor.ValorParam(dcUpd, "CodOcurrencia", DBNull.Value); }
            else { Motor.ValorParam(dcUpd, "CodOcurrencia", Convert.ToDecimal(codOcurrencia)); }
            if (!Validar.EsNumero(codOcurrenciaRef)) { Motor.ValorParam(dcUpd, "CodOcurrenciaRef", DBNull.Value); }
            else { Motor.ValorParam(dcUpd, "CodOcurrenciaRef", Convert.ToDecimal(codOcurrenciaRef)); }
            // The update always binds the position as DBNull.Value and never calls
            // ActualizarEstadoPosicion.
            Motor.ValorParam(dcUpd, "CodPosicion", DBNull.Value);
            // Traer el registro
            this.Seleccionar(NumVinculacion, VinculacionDet);

            // ds holds the JSON of the row as it was before the update, because the selection just
            // above runs before dcUpd is executed. This earlier snapshot is passed to monitoring,
            // to the escalation and to the audit entry.
            var ds = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            // Monitoring is marked with the earlier snapshot before the update runs, so it
            // receives the old values.
            MarcarMonitoreoUpd(ds);

            // The update executes only after the earlier state has been captured and monitoring
            // has been marked.
            Motor.EjecutarNoQuery(dcUpd);

            // Traer el registro para la auditoria
            this.Seleccionar(NumVinculacion, VinculacionDet);
            // The second selection reloads VinculacionDet_TPP after the update, so jsonRegNew
            // holds the new state of the row.
            String jsonRegNew = Motor.Auditoria.SerializarJson(dsVinculacionDetAuditoria.Tables["VinculacionDet_TPP"]);
            // EscalamientoBD shares this class's Motor, and the using block disposes it after the
            // escalation call.
            using (EscalamientoBD esc = new EscalamientoBD(Motor))
            {
                // The two keys are joined with a comma and then split again to form the origin
                // array. For example, NumVinculacion 3 and VinculacionDet 7 give "3,7" and then
                // the array {"3","7"}.
                string origen = NumVinculacion.ToString() + "," + VinculacionDet.ToString();


                // The escalation goes from the payroll screen area to the pensions screen area,
                // with reason xCambioValorNomina and origin type Pensiones. It receives the origin
                // keys, the earlier JSON and the command holding the new values. After the using
                // block, the audit entry with action U stores both jsonRegNew and the earlier ds.
                esc.CrearEscalamientoAutomatico(EnumAreaEscalamiento.PantallaNomina,
                                                 EnumAreaEscalamiento.PantallaPensiones,
                                                 EnumMotivoEscalamiento.xCambioValorNomina,
                                                 EnumTipoOrigenEscalamiento.Pensiones,
                                                 origen.Split(','),
                                                 ds,
                                                 dcUpd);
            }

            // Crea pista de auditoria
            Motor.Auditoria.Pista(CodEmpleado, "PP", "VinculacionDet", "U", jsonRegNew, ds);
        }

        #endregion
    }
}
