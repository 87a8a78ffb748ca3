/*
 * Wraps a TTaskApproval data-access entity in the shared DomainEntity base and exposes its columns
 * as properties that read and write straight through to that entity. The creator and expert names
 * are looked up through UserManager each time they are read. The linked planned task is exposed
 * through a RelationHandler that is built on first access and then cached. On commit the base
 * commit runs first, and then the creation date and creating user are stamped only if they are
 * still unset.
 */
using Cyrovio.Common.BusinessLayer;
using Cyrovio.Common.BusinessLayer.Exceptions;
using Cyrovio.Common.BusinessLayer.User;
using Cyrovio.Common.DataAccessLayer;
using Cyrovio.Task.DataAccessLayer;
using System;
using System.Collections.Generic;

namespace Cyrovio.Task.BusinessLayer
{
    public class TaskApproval : DomainEntity<ROSEDBTaskEntities, TTaskApproval>
    {
        #region constructor and initializer
        /// <summary>
        /// A null entity is replaced by a new TTaskApproval, so the wrapper always has an entity to
        /// write into.
        /// </summary>
        public TaskApproval(ROSEDBTaskEntities context, IEntity entity, string entityPropName = null)
            : base(context, entity ?? new TTaskApproval(), entityPropName)
        {

        }
        internal static new TaskApproval Make(ROSEDBTaskEntities context)
        {

            // Always returns a wrapper around a fresh empty entity, unlike the overload below,
            // which can return null.
            return new TaskApproval(context, null, null);
        }

        /// <summary>
        /// Returns null both for a null entity and when the base leaves Entity null, so callers
        /// must null-check the result.
        /// </summary>
        internal static new TaskApproval Make(ROSEDBTaskEntities context, IEntity entity, string entityProp = null)
        {
            if (entity == null)
                return null;
            var manager = new TaskApproval(context, entity, entityProp);
            if (manager.Entity == null)
                return null;
            return manager;
        }
        #endregion
        #region Properies
        public int TaskID
        {
            get
            { return Entity.TaskID; }
            set
            {
                Entity.TaskID = value;
            }
        }
        public int FlowState
        {
            get
            { return Entity.FlowState; }
            set
            {
                // The int is narrowed with a byte cast, so only values from 0 to 255 are stored as
                // given.
                Entity.FlowState = (byte)value;
            }
        }
        public string Comment
        {
            get
            { return Entity.Comment; }
            set
            {
                Entity.Comment = value;
            }
        }
        public string FileDirection
        {
            get
            { return Entity.FileDirection; }
            set
            {
                Entity.FileDirection = value;
            }
        }
      
        /// <summary>
        /// There is no setter; the value is filled in only by Commit when it is still 0.
        /// </summary>
        public int CreationUserID
        {
            get
            { return Entity.CreationUserID; }
        }
        public string CreationUser
        {
            get
            {
                // Every read builds a new UserManager and reloads the user, so repeated reads
                // repeat the lookup; it yields null when the user cannot be filled.
                var uManager = new UserManager();
                var user = uManager.MakeUserInstance();
                user.ID = Entity.CreationUserID;
                if (user.FillFromContext() == false)
                    return null;
                return user.FullName;
            }
        }
        public int? ExpertUserID
        {
            get
            {
                return Entity.ExpertUserID;
            }
            set
            {
                Entity.ExpertUserID = value;
            }
        }

        public string ExpertUser
        {
            get
            {
                // When no expert is assigned, the result is null and no user lookup happens.
                if (!Entity.ExpertUserID.HasValue)
                    return null;
                var uManager = new UserManager();
                var user = uManager.MakeUserInstance();
                user.ID = Entity.ExpertUserID.Value;
                if (user.FillFromContext() == false)
                    return null;
                return user.FullName;
            }
        }
        /// <summary>
        /// Cached field, so the handler and its PlannedTask are created once per wrapper instance.
        /// </summary>
        RelationHandler<PlannedTask> taskInfo = null;
        public RelationHandler<PlannedTask> TaskInfo
        {
            get
            {
                if (taskInfo == null)
                {
                    // The path works on the TaskID column; its write side takes a.Value, so it
                    // expects a non-null id.
                    var path = new Ref<int?>(() => Entity.TaskID, a => Entity.TaskID = a.Value);
                    // The PlannedTask is made from the TTask navigation value present at first
                    // access, and the cached handler keeps that instance.
                    taskInfo = new RelationHandler<PlannedTask>(path, PlannedTask.Make(Context, Entity.TTask));
                }
                return taskInfo;

            }
        }
        #endregion

        #region commit
       
        protected override void Commit(ref List<ServerError> errors)
        {
            // The current user is fetched on every commit, even when both creation stamps are
            // already set.
            base.Commit(ref errors);
            var userID = UserManager.GetCurrentUser().ID;
            // DateTime.MinValue and 0 mean "unset", so records that were saved before keep their
            // original creation date and user.
            if (Entity.CreationDate == DateTime.MinValue)
                Entity.CreationDate = DateTime.Now;
            if (Entity.CreationUserID == 0)
                Entity.CreationUserID = userID;
        }

        #endregion
    }
}
