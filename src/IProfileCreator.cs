/*
 * Declares one factory call that builds a UserProfile from user data and returns its id.
 */
using System.Collections.Generic;

public interface IProfileCreator {
    UserProfileId Create( Dictionary<string, object> userData , out UserProfile profile );
}
