using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.NTF.MD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Proceso que incluir dotación
    /// </summary>
    public class IncluirDotacionEntregaPrc : BasePrc
    {
      #region Propiedades de la clase

      /// <summary>
      /// Codigo de la entrega de dotación.
      /// </summary>
      private string sCodDotacionEntrega;

      #endregion

        #region Constructor

        /// <summary>
      /// Constructor de la clase.
      /// </summary>
      /// <param name="MotorPrc"></param>
      public IncluirDotacionEntregaPrc(Motor MotorPrc)
          : base(MotorPrc)
      {
      }

      #endregion

      #region Métodos

        /// <summary>
      /// Inicia los valores para la ejecución del proceso.
      /// </summary>
      /// <param name="CodDotacionEntrega"></param>
      public void IniciarValores(string CodDotacionEntrega)
      {
          // The permission check runs before the code is stored. IniciarValores must be called
          // before Aplicar or AplicarEmpleados.
          Motor.Seguridad.Permiso("DotacionEntrega", "E");
          sCodDotacionEntrega = CodDotacionEntrega;
      }

      /// <summary>
      /// Aplica el proceso de incluir dotación de empleados
      /// </summary>
      public decimal Aplicar()
      {
          using (DotacionEntregaBD oDotacionEntregaBD = new DotacionEntregaBD(Motor))
          {
              // The existing detail is deleted before it is inserted again, so running the process
              // twice replaces the items instead of duplicating them.
              oDotacionEntregaBD.EliminarDotacionEntregaDet(sCodDotacionEntrega);
              oDotacionEntregaBD.InsertarDotacionEntregaDet(sCodDotacionEntrega);
              // Returns the number of items now included in the delivery.
              decimal conta=oDotacionEntregaBD.IncluidosDotacionEntregaDet(sCodDotacionEntrega);
              return conta;
          }
      }

      /// <summary>
      /// Aplica el proceso de incluir empleados
      /// </summary>
      public decimal AplicarEmpleados()
      {
          using (DotacionEntregaBD oDotacionEntregaBD = new DotacionEntregaBD(Motor))
          {
              // The same delete-then-insert order keeps re-runs from duplicating employees in the
              // delivery.
              oDotacionEntregaBD.EliminarDotacionEntregaEmpleado(sCodDotacionEntrega);
              oDotacionEntregaBD.InsertarDotacionEntregaEmpleado(sCodDotacionEntrega);
              decimal conta = oDotacionEntregaBD.IncluidosDotacionEntregaEmpleado(sCodDotacionEntrega);
              return conta;
          }
      }
      #endregion
    }
}
