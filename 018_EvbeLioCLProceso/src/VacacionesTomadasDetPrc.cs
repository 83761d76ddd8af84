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
    /// VacacionesTomadasDetPrc: proceso de acceso a datos de detalle de vacaciones tomadas
    /// </summary>
    public class VacacionesTomadasDetPrc:BasePrc
    {
        //Motor
        private VacacionesTomadasDetBD bdVacacionesTomadasDet;
        /// <summary>
        /// Constructor
        /// </summary>
        public VacacionesTomadasDetPrc(Motor MotorBD) : base(MotorBD)
        {
            //Se inicializa motor de BD
            bdVacacionesTomadasDet = new VacacionesTomadasDetBD(MotorBD);
        } //Fin VacacionesTomadasDet
        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //Se verifica si se debe ejecutar disposing
            if (disposing)
            {
                //Se liberan recursos
                bdVacacionesTomadasDet.Dispose();
            } //Fin Disposing
            //Se liberan recursos bd
            bdVacacionesTomadasDet = null;
            //Se ejecuta lógica en el padre
            base.Dispose(disposing);
        } //Fin Dispose
        /// <summary>
        /// Insertar
        /// </summary>
        public void Insertar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {
            //Se inserta dato
            bdVacacionesTomadasDet.Insertar(NumVinculacion, Proceso, Periodo, TipoDisfrute, FechaIni, FechaFin, Dias);
        } //Fin Insertar
        /// <summary>
        /// Actualizar
        /// </summary>
        public void Actualizar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute, DateTime FechaIni, DateTime FechaFin, decimal Dias)
        {
            //Se actualiza dato
            bdVacacionesTomadasDet.Actualizar(NumVinculacion, Proceso, Periodo, TipoDisfrute, FechaIni, FechaFin, Dias);
        } //Fin Actualizar
        /// <summary>
        /// Borrar
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal Proceso, decimal Periodo, string TipoDisfrute)
        {
            //Se borra dato
            bdVacacionesTomadasDet.Borrar(NumVinculacion, Proceso, Periodo, TipoDisfrute);
        } //Fin Borrar
    } //Fin VacacionesTomadasDetPrc
} //Fin namespace
