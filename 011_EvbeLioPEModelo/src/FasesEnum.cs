using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace EvbeLio.PE.Modelo
{
    public class FasesEnum : EnumHelper
    {
       
        public FasesEnum(int id, string nombre) : base(id, nombre)
        {
        }
        public static IList<FasesEnum> List()
        {
            return new[]
            {
                ValidacionDocumentos, Sustanciacion, ValidacionLiquidacionGalbedex
            };
        }

        /// <summary>
        /// Nombre holds display text with spaces and an accent, e.g. "Validacion Liquidación
        /// Galbedex". The member name ValidacionLiquidacionGalbedex does not match; pass the exact
        /// text, in any casing.
        /// </summary>
        public static FasesEnum FilterByName(string value)
        {
            var retorno = List().Single(x => string.Equals(x.Nombre, value, StringComparison.OrdinalIgnoreCase));
            return retorno;
        }

        public static FasesEnum FilterById(int value)
        {
            var retorno = List().Single(x => x.Id == value);
            return retorno;
        }

        #region Instances

        public static FasesEnum ValidacionDocumentos = new FasesEnum(1, "Validacion de Documentos");

        public static FasesEnum Sustanciacion = new FasesEnum(2, "Sustanciacion");

        public static FasesEnum ValidacionLiquidacionGalbedex = new FasesEnum(3, "Validacion Liquidación Galbedex");
        #endregion
    }
}
