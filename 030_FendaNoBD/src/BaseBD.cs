/*
 * Base for data-access classes. It holds the Motor given at construction, builds a BDComun from
 * that motor's Settings, and numbers new rows one past a column's current maximum.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Mail;
using Comun = FendaNo.Comun;
namespace FendaNo.BD
{
    public class BaseBD
    {
        protected Motor Motor { get; }
        protected Comun.BDComun BDComun { get; }
        public BaseBD(Motor motor)
        {
            this.Motor = motor;
            this.BDComun = new Comun.BDComun(motor.Settings);
        }

        public decimal ObtenerConsecutivo<T>(Contexto.DbContextoBase contexto, Expression<Func<T, decimal>> propiedad) where T : class
        {
            decimal iConsec = default(decimal);
            // An empty set gives 1, and a maximum of 41 gives 42.
            if (contexto.Set<T>().Any()) iConsec = contexto.Set<T>().Max(propiedad);
            return (iConsec + decimal.One);
        }
    }
}
