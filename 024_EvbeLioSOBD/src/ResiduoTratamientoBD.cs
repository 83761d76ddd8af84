namespace EvbeLio.SO.BD
{
    /// <summary>
    /// Representa los datos de los tratamientos.
    /// </summary>
    public class ResiduoTratamientoBD : EVROLIN.HG.BD.BaseBD
    {
        #region Constructores

        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="MotorBD">Motor de Acceso a la Base de Datos</param>
        public ResiduoTratamientoBD(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {

        }
       
        #endregion

        #region Públicos

        #region Sobrecargas

        /// <summary>
        /// This class declares no fields of its own, so disposal has nothing to release here and
        /// only forwards to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
