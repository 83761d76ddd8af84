/*
 * Reads entity codes with raw SQL through an FMContexto built in the constructor from the Motor
 * held by BaseBD.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.BD.Contexto;

namespace EvbeLio.FM.BD
{
    public class MultiEntidadBD : BaseBD
    {
        #region PROPIEDADES

        private FMContexto _FMContexto; 

        #endregion
      

        /// <summary>
        /// Capa de acceso a datos.
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos.</param>
        public MultiEntidadBD(Motor MotorBD)

            : base(MotorBD)
        {
            _FMContexto = new FMContexto(this.Motor); 
        }





  

     
        public List<decimal> ListCodEntidades()
        {
            // Each ENTIDAD_TH row's CODENTIDAD becomes one decimal, and ToList runs the query
            // immediately, so an empty table gives an empty list.
            var Lista = _FMContexto.Database.SqlQuery<decimal>("Select CODENTIDAD from ENTIDAD_TH").ToList();

            return Lista;
        }
    }
}
