/*
 * Base for content commands whose callback receives a bool?; the constructors pass the callback
 * and an optional canExecute to CallbackCommand, and subclasses supply PartitionId and SpaceId.
 */
using System;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.Commands
{
    public abstract class ContentCommand : CallbackCommand<bool?>
    {
        private IContentService _contentService;

        protected ContentCommand(Action<bool?> callback)
            : base(callback)
        {
        }

        protected ContentCommand(Action<bool?> callback, Func<object, bool> canExecute)
            : base(callback, canExecute)
        {
        }


        /// <summary>
        /// Resolved from Container on first use and cached in _contentService.
        /// </summary>
        protected IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        protected abstract EntityId PartitionId { get; }
        protected abstract EntityId SpaceId { get; }
    }
}
