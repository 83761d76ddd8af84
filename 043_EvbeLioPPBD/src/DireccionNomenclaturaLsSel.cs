using System;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Leer la tabla Direccionnomenclatura
    /// </summary>
    public class DireccionNomenclaturaLsSel : LsSel
    {
        /// <summary>
        /// Inicia la clase
        /// </summary>
        /// <param name="MotorBD">Motor de BD</param>
        /// <param name="AgregarVacio">Agrega el item vacio</param>
        /// <param name="sCondicion">Condicion</param>
        public DireccionNomenclaturaLsSel(Motor MotorBD, bool AgregarVacio, String sCondicion) : base(MotorBD, "DireccionNomenclatura_TH", "CodNomenclatura", "Nomenclatura", sCondicion, "Nomenclatura", false)
        {
            // sCondicion goes to the base unchanged, and the empty-item flag is assigned only
            // after the base constructor has finished.
            this.AgregarVacio = AgregarVacio;
        }
    }
}
