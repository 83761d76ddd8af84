using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.SS.BD;
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// VacacionesTomadasPrc: proceso de acceso a datos de vacaciones tomadas
    /// </summary>
    public class VacacionesTomadasPrc:BasePrc
    {
        //Motor
        private VacacionesTomadasBD bdVacacionesTomadas;
        /// <summary>
        /// Constructor
        /// </summary>
        public VacacionesTomadasPrc(Motor MotorBD) : base(MotorBD)
        {
            //Se inicializa motor de BD
            bdVacacionesTomadas = new VacacionesTomadasBD(MotorBD);
        } //Fin VacacionesTomadas
        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Se verifica si se debe ejecutar disposing
            if (disposing)
            {
                //Se liberan recursos
                bdVacacionesTomadas.Dispose();
            } //Fin Disposing
            //Se liberan recursos bd
            bdVacacionesTomadas = null;
            //Se ejecuta lógica en el padre
            base.Dispose(disposing);
        } //Fin Dispose
        /// <summary>
        /// Insertar
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            //Se inserta dato
            bdVacacionesTomadas.Insertar(NumVinculacion, Proceso, Estado, FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
        } //Fin Insertar
        /// <summary>
        /// Actualizar
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Proceso, string Estado, DateTime FechaLiquidacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, string Tipo, Object CodActoAdministrativo, Object ActoAdministrativoFecha, Object ActoAdministrativoNumero)
        {
            //Se actualiza dato
            bdVacacionesTomadas.Actualizar(NumVinculacion, Proceso, Estado, FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
        } //Fin Actualizar
        /// <summary>
        /// Borrar
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Proceso)
        {
            //Se borra dato
            bdVacacionesTomadas.Borrar(NumVinculacion, Proceso);
        } //Fin Borrar
    } //Fin VacacionesTomadasPrc
} //Fin namespace
