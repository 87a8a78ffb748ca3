/*
 * Builds attendance summaries from the VPersonnelInOuts view of punch records: one row per day for
 * one employee over a date range, or one row per employee for today. Both methods filter in the
 * database, bring the rows into memory with ToList, then group, order and project them into
 * PersonnelInOut objects. Each row's UserTimes holds that group's TIME_ values in ascending order.
 * Any exception is rethrown unchanged.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.TimeAttendance.DataAccessLayer;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Cyrovio.TimeAttendance.BusinessLayer
{
    public class AttendanceManager : BaseManager<ZaltaVelEntities>
    {
        ZaltaVelEntities ctx = new ZaltaVelEntities();
        public AttendanceManager() :base(new ZaltaVelEntities()){}

        public List<PersonnelInOut> GetUserInOut(double code, DateTime fromDate, DateTime toDate)
        {
            List<PersonnelInOut> Attendances = new List<PersonnelInOut>();
            try
            {
                // Both date bounds are inclusive. Only the Where runs as a query; the grouping and
                // ordering after ToList run in memory, one group per distinct UserDate.
                Attendances = (from x in base.Context.VPersonnelInOuts.Where(x => x.EMP_NO == code && x.UserDate >= fromDate && x.UserDate <= toDate).ToList()
                               group x by x.UserDate into g
                               orderby g.Key
                               select new PersonnelInOut
                               {
                                   // ID is the largest RowId in the group: three punches with
                                   // RowIds 5, 9 and 7 give ID 9. Name and code come from the
                                   // first row of the group.
                                   ID = g.Max(x => x.RowId).Value,
                                   UserDate = g.Key.Value,
                                   PersonnelCode = g.FirstOrDefault().EMP_NO,
                                   FullName = g.FirstOrDefault().NAME+" "+g.FirstOrDefault().FAMILY,
                                   UserTimes = (from x in g
                                                orderby x.TIME_
                                                select x.TIME_).ToList()
                               }).ToList();

                
                return Attendances;
            }
            catch (Exception ex)
            {
                throw;

            }

        }
        
        public List<PersonnelInOut> GetPersonnelAttendance()
        {
            List<PersonnelInOut> Attendances = new List<PersonnelInOut>();
            try
            {
                // Uses the local clock's date, so only punches recorded with today's UserDate are
                // read.
                DateTime date = DateTime.Now.Date;
                // Groups by employee number and sorts by the first row's family name. FullName
                // here puts the family name first, unlike GetUserInOut.
                Attendances = (from x in base.Context.VPersonnelInOuts.Where(x => x.UserDate == date).ToList()
                               group x by x.EMP_NO into g
                               
                               orderby g.FirstOrDefault().FAMILY
                               select new PersonnelInOut
                               {
                                   ID = g.Max(x => x.RowId).Value,
                                   PersonnelCode = g.FirstOrDefault().EMP_NO,
                                   FullName = g.FirstOrDefault().FAMILY+ " " +g.FirstOrDefault().NAME,
                                   UserTimes= (from x in g
                                               orderby x.TIME_
                                               select x.TIME_).ToList()
                               }).ToList();
                   
                return Attendances;

            }
            catch (Exception ex)
            {
                throw;

            }
        }
    }
}
