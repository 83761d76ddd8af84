/*
 * Serves the road-safety survey and vehicle inspection screens by handing each request to PESVBD.
 * Every method opens its own PESVBD on the engine the base class keeps, makes one call and
 * disposes it through using, so no connection outlives a call. The two checks return PESVBD's
 * integer unchanged, and the two inserts pass their object arguments on in the same order without
 * conversion or validation. The inserts do not run the checks themselves; a caller that wants one
 * survey or inspection per day must call the matching check first.
 */
using System;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace ELProceso
{
    /// <summary>
    /// Plan estratégico de seguridad vial (PESV): la encuesta de movilidad y la inspección preoperacional
    /// de vehículos (EncuestaPESVUC, InspeccionPESVUC), sobre PESVBD.
    /// </summary>
    public class PESVPrc : BasePrc
    {
        /// <summary>
        /// The engine goes to BasePrc; every method below builds its PESVBD from the Motor that
        /// base exposes.
        /// </summary>
        public PESVPrc(Motor Motor) : base(Motor) { }

        /// <summary>1 cuando el empleado ya respondió la encuesta ese día.</summary>
        public int ValidarRepeticionEncuesta(object CodEmpleado, object Fecha)
        {
            // A fresh PESVBD per call, disposed by using even if the query throws; the result is
            // returned as PESVBD gives it.
            using (PESVBD bd = new PESVBD(Motor))
                return bd.ValidaRepeticionEncuestaPESV(CodEmpleado, Fecha);
        }

        /// <summary>1 cuando el empleado ya inspeccionó ese día el vehículo de la placa.</summary>
        public int ValidarRepeticionInspeccion(object CodEmpleado, object Fecha, object Placa)
        {
            // The BD call takes the plate before the date, the reverse of this method's own
            // parameters; swapping them back would send the date where the plate is expected.
            using (PESVBD bd = new PESVBD(Motor))
                return bd.ValidaRepeticionInspeccionPESV(CodEmpleado, Placa, Fecha);
        }

        /// <summary>
        /// Over fifty values, all typed object, passed on untouched; nothing here checks for a
        /// repeated survey, so that depends on the caller running ValidarRepeticionEncuesta
        /// beforehand.
        /// </summary>
        public void InsertarEncuesta(
            object oCodRegistro,
            object oCodEmpleado,
            object oNombreEmpleado,
            object oFecha,
            object oCodSeccional,
            object oCodCiudad,
            object oCodEdificio,
            object oSexo,
            object oRangoEdad,
            object oTipoContratacion,
            object oAreaTrabajo,
            object oCargo,
            object oCargoConductor,
            object oLicenciaConduccion,
            object oCategoriaLicencia,
            object oVigenciaLicencia,
            object oExperienciaConduccion,
            object oTenidoAccidente,
            object oCircunstanciaAccidente,
            object oLugarAccidente,
            object oIncidenteTransito,
            object oInfraccionTransito,
            object oQuienPlanifica,
            object oConduceVehiculo,
            object oKilometrosMes,
            object oConduceMasSeis,
            object oHorasDiaConduce,
            object oMediosDesplazamiento,
            object oKilometrosDiarios,
            object oTiempoDesplazamiento,
            object oInspeccionVehiculo,
            object oFactoresInspeccion,
            object oRealizaMantenimiento,
            object oConsideracionSeguridad,
            object oPausasActivas,
            object oMantenimientoDescanso,
            object oHorasDormir,
            object oTiempoDescansar,
            object oChequeosMedicos,
            object oChequeoMedicoDescripcion,
            object oCapacitacionesSeguridad,
            object oCapacitacionesSeguridadCual,
            object oHabladoCelular,
            object oManosLibres,
            object oVelocidadSuperior,
            object oEfectosAlcohol,
            object oCinturonSeguridad,
            object oSobrecupo,
            object oFactoresRiesgo,
            object oCausasRiesgo,
            object oPreocupaRama,
            object oFrecuenciaDesplazar)
        {
            // Order must match PESVBD.Insertar position for position: since every argument is
            // object, the compiler cannot catch two swapped values, and they would be stored in
            // each other's columns.
            using (PESVBD bd = new PESVBD(Motor))
                bd.Insertar(oCodRegistro, oCodEmpleado, oNombreEmpleado, oFecha, oCodSeccional, oCodCiudad, oCodEdificio, oSexo, oRangoEdad, oTipoContratacion, oAreaTrabajo, oCargo, oCargoConductor, oLicenciaConduccion, oCategoriaLicencia, oVigenciaLicencia, oExperienciaConduccion, oTenidoAccidente, oCircunstanciaAccidente, oLugarAccidente, oIncidenteTransito, oInfraccionTransito, oQuienPlanifica, oConduceVehiculo, oKilometrosMes, oConduceMasSeis, oHorasDiaConduce, oMediosDesplazamiento, oKilometrosDiarios, oTiempoDesplazamiento, oInspeccionVehiculo, oFactoresInspeccion, oRealizaMantenimiento, oConsideracionSeguridad, oPausasActivas, oMantenimientoDescanso, oHorasDormir, oTiempoDescansar, oChequeosMedicos, oChequeoMedicoDescripcion, oCapacitacionesSeguridad, oCapacitacionesSeguridadCual, oHabladoCelular, oManosLibres, oVelocidadSuperior, oEfectosAlcohol, oCinturonSeguridad, oSobrecupo, oFactoresRiesgo, oCausasRiesgo, oPreocupaRama, oFrecuenciaDesplazar);
        }

        /// <summary>
        /// Same pass-through as InsertarEncuesta, to PESVBD.InsertarInspeccion; here the date
        /// precedes the plate both in this signature and in the BD call.
        /// </summary>
        public void InsertarInspeccion(
            object ocodRegistro,
            object oCodEmpleado,
            object oFecha,
            object oPlaca,
            object oMarca,
            object oModelo,
            object oIdentificacionConductor,
            object oConductor,
            object oLicencia,
            object oCategoria,
            object oDependencia,
            object oKilometraje,
            object oAplicaSeguroTerceros,
            object oVencimientoSeguroTerceros,
            object oVencimientoSOAT,
            object oAplicaTecnicomecanica,
            object oVencimientoTecnicomecanica,
            object oTarjetaOperacion,
            object oEncendidoMotor,
            object oLlantasRines,
            object oLucesParqueo,
            object oLucesDireccionales,
            object oLucesDelanteras,
            object oLucesTraseras,
            object oLimpiabrisas,
            object oPitoPrincipal,
            object oCojineria,
            object oEspejoRetrovisor,
            object oTableroInstrumentos,
            object oPlacas,
            object oSenalCarretera,
            object oBloquesTacos,
            object oChalecosReflectivos,
            object oExtintor,
            object oExtintorCapacidad,
            object oExtintorVencimiento,
            object oBotiquin,
            object oLinterna,
            object oGato,
            object oPalanca,
            object oCruceta,
            object oJuegoLlaves,
            object oLlantaRepuesto,
            object oAlicates,
            object oFrenoPrincipal,
            object oFrenoLiquido,
            object oAceiteMotor,
            object oNivelRefrigerante,
            object oMangueras,
            object oVentiladorCorreas,
            object oCablesElectricos,
            object oLubricacion,
            object oBateria,
            object oFugas,
            object oObservaciones)
        {
            // Adding an inspection item means inserting it at the same position in this signature,
            // in this call and in PESVBD.InsertarInspeccion, or every later value shifts one
            // column.
            using (PESVBD bd = new PESVBD(Motor))
                bd.InsertarInspeccion(ocodRegistro, oCodEmpleado, oFecha, oPlaca, oMarca, oModelo, oIdentificacionConductor, oConductor, oLicencia, oCategoria, oDependencia, oKilometraje, oAplicaSeguroTerceros, oVencimientoSeguroTerceros, oVencimientoSOAT, oAplicaTecnicomecanica, oVencimientoTecnicomecanica, oTarjetaOperacion, oEncendidoMotor, oLlantasRines, oLucesParqueo, oLucesDireccionales, oLucesDelanteras, oLucesTraseras, oLimpiabrisas, oPitoPrincipal, oCojineria, oEspejoRetrovisor, oTableroInstrumentos, oPlacas, oSenalCarretera, oBloquesTacos, oChalecosReflectivos, oExtintor, oExtintorCapacidad, oExtintorVencimiento, oBotiquin, oLinterna, oGato, oPalanca, oCruceta, oJuegoLlaves, oLlantaRepuesto, oAlicates, oFrenoPrincipal, oFrenoLiquido, oAceiteMotor, oNivelRefrigerante, oMangueras, oVentiladorCorreas, oCablesElectricos, oLubricacion, oBateria, oFugas, oObservaciones);
        }
    }
}
