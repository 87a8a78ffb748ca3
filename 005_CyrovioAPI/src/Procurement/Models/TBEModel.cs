/*
 * Maps a TBE record and its vendor rankings to and from the API form. Reading copies the record's
 * fields and wraps each ranking in a TBERankingModel. Writing reloads the stored record by id,
 * overwrites its fields and merges the incoming rankings into the loaded collection.
 */
using Cyrovio.Api.Common.Models;
using Cyrovio.Procurement.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyrovio.Api.Procurement.Models
{
    public class TBEModel : BaseModel<TBE>
    {
        public TBEModel()
        {
            tbeRankings = new List<TBERankingModel>();
        }

        public TBEModel(TBE d)
        {
            FillFromDomainEntity(d);
        }

        public string tbeNo { get; set; }
        public System.DateTime tbeDate { get; set; }
        public string fileName { get; set; }
        public string filePath { get; set; }
        public int? fileSize { get; set; }
        public int mrpId { get; set; }
        public List<TBERankingModel> tbeRankings { get; set; }

        public override void FillFromDomainEntity()
        {
            var pm = new ProcurementManager();
            var si = pm.MakeTBEInstance();
            si.ID = id;
            if (si.FillFromContext()) FillFromDomainEntity(si);
        }

        public override void FillFromDomainEntity(TBE entity)
        {
            base.FillFromDomainEntity(entity);

            tbeNo = entity.TBENo;
            tbeDate = entity.TBEDate;
            mrpId = entity.MRPID;
            fileName = entity.FileName;
            filePath = entity.FilePath;
            fileSize = entity.FileSize;
            // The rankings list is rebuilt from the entity on every fill.
            tbeRankings = entity.TBERankings.Select(a => new TBERankingModel(a)).ToList();
        }

        public TBE MakeFilledDomainEntity()
        {
            var pm = new ProcurementManager();
            var si = pm.MakeTBEInstance();
            si.ID = id;
            si.FillFromContext();

            si.MRPID = mrpId;
            si.TBENo = tbeNo;
            // tbeDate is not nullable, so it is always converted to local time.
            si.TBEDate = tbeDate.ToLocalTime();
            si.FileName = fileName;
            si.FilePath = filePath;
            si.FileSize = fileSize;

            // Merges rankings. An item with id 0, or whose id is not among the loaded rankings, is
            // added as new. A matching one has its description, ranking and qualification updated,
            // while its MRP vendor stays as stored. Loaded rankings missing from the list are
            // kept. Example: with loaded IDs 5 and 7 and incoming 0, 7 and 9, items 0 and 9 are
            // added, 7 is updated and 5 is untouched. A null list leaves every ranking as stored.
            if (tbeRankings != null)
                foreach (var item in tbeRankings)
                    if (item.id == 0 || !si.TBERankings.Any(p => p.ID == item.id))
                    {
                        var tbeRan = si.MakeTBERankingInstance();
                        tbeRan.Description = item.description;
                        tbeRan.Ranking = item.ranking;
                        tbeRan.IsQualified = item.isQualified;
                        tbeRan.MRPVendorID = item.mrpVendorId;
                        // State New marks the ranking as added; the item's id is not copied onto
                        // it.
                        tbeRan.State = Cyrovio.Common.BusinessLayer.States.New;
                        si.TBERankings.Add(tbeRan);
                    }
                    else
                    {
                        var existingTBERanking = si.TBERankings.FirstOrDefault(x => x.ID == item.id);
                        existingTBERanking.Description = item.description;
                        existingTBERanking.Ranking = item.ranking;
                        existingTBERanking.IsQualified = item.isQualified;

                    }

            return si;
        }
    }
    /// <summary>
    /// A per-vendor ranking row inside a TBE. vendorName is read from the entity only, and TBEModel
    /// does not write it back.
    /// </summary>
    public class TBERankingModel
    {
        public TBERankingModel()
        {
        }

        public TBERankingModel(TBERanking a)
        {
            FillFromDomainEntity(a);
        }
        public int mrpVendorId { get; set; }
        public int id { get; set; }
        public int tbeId { get; set; }
        public bool? isQualified { get; set; }
        public string ranking { get; set; }
        public string description { get; set; }
        public string vendorName { get; set; }

        public void FillFromDomainEntity(TBERanking entity)
        {
            id = entity.ID;
            tbeId = entity.TBEID;
            mrpVendorId = entity.MRPVendorID;
            isQualified = entity.IsQualified;
            ranking = entity.Ranking;
            description = entity.Description;
            vendorName = entity.VendorInfo.DomainEntity.Name;
        }
    }
}
