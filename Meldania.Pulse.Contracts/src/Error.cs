/*
 * Registers the Pulse error codes, each with a MessageType and a format template, through
 * Messages.Add. Each code is a static property of Codes that returns a fixed string. The static
 * constructor of Codes makes one Messages.Add call per code. C# runs that constructor only when a
 * member of Codes is first used, so the templates are registered only after some code has read one
 * of these properties.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Pulse.Contracts;

public class Error
{
    public static class Codes
    {
        public static string HospitalNotFoundByRef => "PULSE01";
        public static string CustomerNotFoundByRef => "PULSE02";
        public static string PolicyNotFoundByRef => "PULSE03";
        public static string PetNotFoundById => "PULSE04";
        public static string PolicyNotFoundByPetId => "PULSE05";
        public static string EntityNotFoundById => "PULSE06";


        public static string DuplicateApprovalRequest => "PULSE07";
        public static string ApprovalRequestTypeNotFoundById => "PULSE08";
        public static string RequestStatusNotPending => "PULSE09";
        public static string UserCannotApproveOrDenyOwnRequest => "PULSE10";
        public static string WorkTimedOutWaitingForApproval => "PULSE11";
        public static string UserContextRequired => "PULSE13";
        public static string ApprovalRequestTypeRequiresJustification => "PULSE14";

        public static string ActionCannotBeDeleted => "PULSE15";

        public static string ExpressionCompilationFailed => "PULSE16";


        /// <summary>
        /// Each property above has exactly one Messages.Add call here, so a new code needs its own
        /// call to get its template registered.
        /// </summary>
        static Codes()
        {
            Messages.Add(HospitalNotFoundByRef, MessageType.User, "No hospital was found with uniqueId: {0}.");
            Messages.Add(CustomerNotFoundByRef, MessageType.User, "No customer was found with ref: {0}.");
            Messages.Add(PolicyNotFoundByRef, MessageType.User, "No policy was found with ref: {0}.");
            Messages.Add(PetNotFoundById, MessageType.User, "No pet was found with id: {0}.");
            Messages.Add(PolicyNotFoundByPetId, MessageType.User, "No policy was found with petId: {0}.");
            // Takes two arguments in order, the entity kind and then its id: "pet" and 42 give "No
            // pet was found with id: 42."
            Messages.Add(EntityNotFoundById, MessageType.User, "No {0} was found with id: {1}.");


            Messages.Add(DuplicateApprovalRequest, MessageType.User, "There is already a pending request for user {0} and request type {1}.");
            Messages.Add(ApprovalRequestTypeNotFoundById, MessageType.User, "No approval request type was found with id: {0}.");
            Messages.Add(RequestStatusNotPending, MessageType.User, "Request is not pending approval");
            Messages.Add(UserCannotApproveOrDenyOwnRequest, MessageType.User, "User cannot approve or deny their own request");
            // {0} identifies the work and {1} the time waited, so callers must pass the arguments
            // in that order.
            Messages.Add(WorkTimedOutWaitingForApproval, MessageType.User, "Work: {0} gave up waiting for approval after {1}.");
            Messages.Add(UserContextRequired, MessageType.User, "User context is required to perform this operation: {0}");
            Messages.Add(ApprovalRequestTypeRequiresJustification, MessageType.User, "Approval request type requires justification");


            // These last two codes are registered with MessageType.System. Every other code uses
            // MessageType.User.
            Messages.Add(ActionCannotBeDeleted, MessageType.System, "The Pulse Dashboard Action cannot be deleted because related action instances exist.");

            Messages.Add(ExpressionCompilationFailed, MessageType.System, "Expression compilation failed: {0}");
        }
    }
}
