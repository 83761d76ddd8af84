/*
 * Records an audit entry in LogHabeasData_MH through an entity context built from the shared
 * Motor. The constructor creates the context, Dispose releases it, and InsertarLog picks the next
 * key as the current maximum plus one before saving the new row at once.
 */
using System;
using System.Linq;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.BD
{
    #region HabeasData
    /// <summary>
    /// BD de HabeasData
    /// </summary>
    public class HabeasDataBD : BaseBD
    {
        /// <summary>
        /// Context owned by this instance; it lives until Dispose.
        /// </summary>
        private HGContexto _contexto;

        #region Construccion
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor</param>
        public HabeasDataBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new HGContexto(Motor);
        }

        /// <summary>
        /// Liberar memoria
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            // Cleared on both dispose paths, so the instance cannot be used again after Dispose.
            _contexto = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Metodos


        public void InsertarLog(decimal codEmpleado, string funcionalidad, string referencia)
        {
            decimal codLog;

            codLog = 0;
            // The Any check keeps Max from running on an empty table, so the first entry gets key
            // 1. If the highest stored key is 41, the next entry gets 42.
            if (_contexto.LogHabeasData_MH.Any()) codLog = _contexto.LogHabeasData_MH.Max(x => x.CODLOGHABEASDATA);
            LogHabeasData_MH oLogHabeasData_MH = new LogHabeasData_MH
            {
                CODLOGHABEASDATA = ++codLog,
                CODEMPLEADO = codEmpleado,
                FUNCIONALIDAD = funcionalidad,
                REFERENCIA = referencia,
                FECHA = DateTime.Now
            };
            _contexto.LogHabeasData_MH.Add(oLogHabeasData_MH);
            // Saves right away, so each call is one write; FECHA takes the local clock of the
            // machine running this code.
            _contexto.SaveChanges();
        }
        #endregion
    }
    #endregion
}
