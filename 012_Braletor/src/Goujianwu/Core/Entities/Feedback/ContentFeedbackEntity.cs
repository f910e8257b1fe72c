/*
 * Feedback on one shop component: title, description, contact email and mobile, and a nullable
 * integer feedback type.
 */
using System;

namespace Braletor.Goujianwu.Core.Entities.Feedback
{
    public class ContentFeedbackEntity
    {
        public string Description { get; set; }

        public string Email { get; set; }

        public string Mobile { get; set; }

        public long? ShopComponentId { get; set; }

        public string Title { get; set; }

        public int? Type { get; set; }
    }
}
