/*
 * Stores one value per user and preference parameter in the user-habit table. Both methods first
 * resolve the parameter id from the catalog, the Preference type and the code, and throw when it
 * is not defined. Reads convert the stored text to T. Writes update the existing row or insert a
 * new one, then save at once.
 */
using System;
using System.Linq;
using Evrerel;
using MelsaZo.Models;

namespace MelsaZo.EF.Core
{
    public class UserHabitService : IUserHabitContext
    {
        ISystemDbContext _db;
        const string HABIT_PARAMETER_TYPE = "Preference";
        IParameterContext _parameter;

        public UserHabitService(ISystemDbContext db, IParameterContext parameterService) {
            _db = db;
            _parameter = parameterService;
        }
        public T GetValue<T>(string systemCatalogId, string userId, string code) where T : class
        {
            var parameterId = _parameter.GetParameterId(systemCatalogId, HABIT_PARAMETER_TYPE, code)
            ?? throw new Exception("Parameter setting is not exist.");

            UserHabit habit = _db.UserHabits.FirstOrDefault(f => f.UserId == userId && f.SystemParameterId == parameterId);
            // Returns null when the user has no stored row, letting callers fall back to the
            // default.
            return habit != null ? (T)Convert.ChangeType(habit.Value, typeof(T)) : null;
        }

        public void SetValue<T>(string systemCatalogId, string userId, string code, T value)
        {
            if (value == null)
            {
                throw new Exception("Value is empty");
            }
            var parameterId = _parameter.GetParameterId(systemCatalogId, HABIT_PARAMETER_TYPE, code);
            if (parameterId == null)
            {
                throw new Exception("Parameter setting is not exist.");
            }
            var parameter = _db.SystemParameters.FirstOrDefault(f => f.ID == parameterId);
            var userHabit = _db.UserHabits.FirstOrDefault(f => f.UserId == userId && f.SystemParameterId == parameterId);
            if (userHabit != null)
            {
                // Values are stored as text via ToString, so a bool becomes True or False.
                userHabit.Value = value.ToString();
                userHabit.UpdateUser = userId;
                userHabit.UpdateTime = DateTime.Now;
            }
            else
            {
                // The new row takes its order number from the parameter definition.
                userHabit = new UserHabit
                {
                    UserId = userId,
                    SystemParameterId = parameterId,
                    Value = value.ToString(),
                    OrderNumber = parameter.OrderNumber,
                    CreateUser = userId,
                    CreateTime = DateTime.Now
                };
                _db.Add(userHabit);
            }
            // One save persists either the update or the insert.
            _db.SaveChanges();
        }
    }
}
