using System;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Records electronic payroll requests by passing every call straight to the data object.
    /// </summary>
    public class NominaElectronicaPrc :BasePrc
    {

        #region Atributos

        private NominaElectronicaBD bdNominaElectronica;

        #endregion

        #region Constructor

        /// <summary>
        /// The data object shares the caller's Motor, so its writes join any transaction that Motor
        /// has open.
        /// </summary>
        public NominaElectronicaPrc(Motor MotorBD)
            : base(MotorBD)
        {
            this.bdNominaElectronica = new NominaElectronicaBD(MotorBD);                         
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The data object is disposed only on an explicit dispose, and its reference is cleared
        /// either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdNominaElectronica.Dispose();
            }

            this.bdNominaElectronica = null;
            // Call base class implementation.
            base.Dispose(disposing);
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Metodo que insertar un registro en la tabla NOMINAELECTRONICA
        /// </summary>
        /// <param name="codNominaElectronica"></param>
        /// <param name="codPeticion"></param>
        /// <param name="jsonPeticion"></param>
        /// <param name="proveedor"></param>
        /// <param name="idjob"></param>
        /// <param name="urlServicio"></param>
        /// <param name="estadoPeticion"></param>
        public void Insertar(Decimal codNominaElectronica, decimal codPeticion, String jsonPeticion, string proveedor, string idjob, string urlServicio, string estadoPeticion)
        {
            bdNominaElectronica.Insertar(codNominaElectronica,  codPeticion,  jsonPeticion,  proveedor,  idjob,  urlServicio,  estadoPeticion);
        }


        /// <summary>
        ///  Metodo que actualizar un registro en la tabla NOMINAELECTRONICA
        /// </summary>
        /// <param name="codNominaElectronica"></param>
        /// <param name="codPeticion"></param>
        /// <param name="jsonPeticion"></param>
        /// <param name="proveedor"></param>
        /// <param name="idjob"></param>
        /// <param name="urlServicio"></param>
        /// <param name="estadoPeticion"></param>
        public void Actualizar(Decimal codNominaElectronica, decimal codPeticion, String jsonPeticion, String proveedor, string idjob, string urlServicio, string estadoPeticion)
        {
            bdNominaElectronica.Actualizar(codNominaElectronica, codPeticion, jsonPeticion, proveedor, idjob, urlServicio, estadoPeticion);
        }

        /// <summary>
        /// Metodo que seleccionar un registro en la tabla NOMINAELECTRONICA
        /// </summary>
        /// <param name="codPeticion"></param>
        public void Seleccionar(decimal codPeticion)
        {
            // Nothing is returned here. Whatever is selected stays inside the data object.
            bdNominaElectronica.Seleccionar(codPeticion);
        }
        #endregion
    }
}
