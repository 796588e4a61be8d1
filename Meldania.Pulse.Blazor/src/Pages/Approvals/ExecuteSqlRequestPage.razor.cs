/*
 * Shows a form where a user enters a T-SQL statement, picks one of three connection names and
 * writes a justification, then queues that input as named work. The EditContext built in
 * OnInitialized wraps one args object. The render tree binds each input to a property of that
 * object, and DataAnnotationsValidator checks its attributes, including a custom rule that parses
 * the SQL with the ScriptDom parser. On a valid submit the args go to the work API as JSON, a
 * toast reports the result, and a valid result moves to the worker detail page. While the request
 * runs, isBusy swaps the form for a loading indicator.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Text.Json;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Meldania.Pulse.Blazor.Shared.Work;

namespace Meldania.Pulse.Blazor.Pages.Approvals;

[Route("/approvals/execute-sql")]
public class ExecuteSqlRequestPage : BasePulsePage
{
    [Inject] private IWorkApi WorkApi { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private WorkToastService WorkToastService { get; set; }
    
    /// <summary>
    /// Set for the length of HandleValidSubmit, so the render tree shows ContentLoading instead of
    /// the form and the header receives the same flag.
    /// </summary>
    private bool isBusy = false;
    /// <summary>
    /// Assigned in OnInitialized before the first render; BuildRenderTree and FieldClass both read
    /// it.
    /// </summary>
    private EditContext editContext = null!;
    /// <summary>
    /// The single model shared by the EditContext, every input binding and the JSON payload. It is
    /// never replaced, so if the result is not valid the form re-renders with the values the user
    /// already entered.
    /// </summary>
    private readonly ExecuteSqlWorkArgs executeSqlWorkArgs = new ExecuteSqlWorkArgs();
    
    /// <summary>
    /// These strings become the option values of the connection select, and the chosen one is sent
    /// as ConnectionStringName.
    /// </summary>
    private readonly IEnumerable<string> availableConnectionStrings = new List<string> 
    { 
        "PulseDbContext", 
        "CallCenterDbContext", 
        "MarketoServiceDbContext" 
    };

    protected override string BreadcrumbLabel => "Execute SQL";

    protected override void OnInitialized()
    {
        editContext = new EditContext(executeSqlWorkArgs);
        // The provider decides the per-field validation classes that FieldClass appends after
        // "form-control".
        editContext.SetFieldCssClassProvider(new FormFieldCssClassProvider());
    }

    private async Task HandleValidSubmit()
    {
        isBusy = true;
        
        // Default serializer options keep the property names as declared, so the payload has
        // SqlStatement, ConnectionStringName and Justification keys.
        var serializedArgs = JsonSerializer.SerializeToDocument(executeSqlWorkArgs);
        var response = await WorkApi.QueueWorkByNameWithArgs("Execute SQL Statement", new DynamicWorkArgs(serializedArgs, null));
        var workActionResult = response.GetContentOrThrow();
        
        await WorkToastService.ShowWorkActionResultToast(workActionResult, "Execute SQL Statement");
        
        // Only a Valid result navigates away; any other validity keeps the user on this page after
        // the toast.
        if (workActionResult.Validity == WorkActionValidity.Valid)
        {
            // The null-forgiving operator relies on a valid result carrying an Identifier with the
            // WorkerId of the queued work.
            NavigationManager.NavigateTo($"/admin/worker-detail/{workActionResult.Identifier!.WorkerId}");
        }

        isBusy = false;
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the renderer can match frames between renders; they
    /// must stay constant for each source position rather than being computed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Meldania Pulse | Approvals - Execute SQL")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "container-fluid");

        builder.OpenComponent<PulsePageHeader>(5);
        builder.AddComponentParameter(6, "BreadcrumbTrail", BreadcrumbTrail);
        builder.AddComponentParameter(7, "IsBusy", isBusy);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(header => header.AddContent(9, "Execute SQL")));
        builder.CloseComponent();

        // While busy the whole EditForm is left out of the tree, which also blocks a second
        // submit.
        if (isBusy)
        {
            builder.OpenComponent<ContentLoading>(10);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<EditForm>(11);
            builder.AddComponentParameter(12, "EditContext", editContext);
            builder.AddComponentParameter(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            // The EditContext argument is ignored because the editContext field is the same
            // instance passed to EditForm just above.
            builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the form body in its own builder, which is why sequence numbers restart at zero here.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder form)
    {
        form.OpenComponent<DataAnnotationsValidator>(0);
        form.CloseComponent();

        form.OpenElement(1, "div");
        form.AddAttribute(2, "class", "mb-3");
        form.AddMarkupContent(3, "<label class=\"form-label\" for=\"SqlStatement\">SQL Statement</label>");
        form.OpenComponent<InputTextArea>(4);
        // Evaluated on each render, so the class reflects the field's validation state at that
        // render.
        form.AddComponentParameter(5, "class", FieldClass(() => executeSqlWorkArgs.SqlStatement));
        form.AddComponentParameter(6, "id", "SqlStatement");
        form.AddComponentParameter(7, "placeholder", "Enter SQL statement here...");
        form.AddComponentParameter(8, "rows", "6");
        form.AddComponentParameter(9, "spellcheck", "false");
        form.AddComponentParameter(10, "Value", executeSqlWorkArgs.SqlStatement);
        form.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, value => executeSqlWorkArgs.SqlStatement = value));
        // ValueExpression names the bound property so validation messages and CSS state are
        // tracked for this field.
        form.AddComponentParameter(12, "ValueExpression", (Expression<Func<string>>)(() => executeSqlWorkArgs.SqlStatement));
        form.CloseComponent();
        form.OpenComponent<PulseValidationMessage<string>>(13);
        form.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => executeSqlWorkArgs.SqlStatement));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(15, "div");
        form.AddAttribute(16, "class", "mb-3");
        form.AddMarkupContent(17, "<label class=\"form-label\" for=\"ConnectionStringName\">Connection String</label>");
        form.OpenComponent<InputSelect<string>>(18);
        form.AddComponentParameter(19, "id", "ConnectionStringName");
        form.AddComponentParameter(20, "class", FieldClass(() => executeSqlWorkArgs.ConnectionStringName));
        form.AddComponentParameter(21, "Value", executeSqlWorkArgs.ConnectionStringName);
        form.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => executeSqlWorkArgs.ConnectionStringName = value));
        form.AddComponentParameter(23, "ValueExpression", (Expression<Func<string>>)(() => executeSqlWorkArgs.ConnectionStringName));
        form.AddComponentParameter(24, "ChildContent", (RenderFragment)(options =>
        {
            // The empty-valued, disabled and selected option shows a prompt while
            // ConnectionStringName is still null, so Required fails until a real name is picked.
            options.AddMarkupContent(25, "<option value disabled selected>Select connection</option>");
            foreach (var connectionStringName in availableConnectionStrings)
            {
                options.OpenElement(26, "option");
                options.AddAttribute(27, "value", connectionStringName);
                options.AddContent(28, connectionStringName);
                options.CloseElement();
            }
        }));
        form.CloseComponent();
        form.OpenComponent<PulseValidationMessage<string>>(29);
        form.AddComponentParameter(30, "For", (Expression<Func<string>>)(() => executeSqlWorkArgs.ConnectionStringName));
        form.CloseComponent();
        form.CloseElement();

        form.OpenElement(31, "div");
        form.AddAttribute(32, "class", "mb-3");
        form.AddMarkupContent(33, "<label class=\"form-label\" for=\"Justification\">Justification</label>");
        form.OpenComponent<InputTextArea>(34);
        form.AddComponentParameter(35, "class", FieldClass(() => executeSqlWorkArgs.Justification));
        form.AddComponentParameter(36, "id", "Justification");
        form.AddComponentParameter(37, "placeholder", "Provide justification...");
        form.AddComponentParameter(38, "rows", "3");
        form.AddComponentParameter(39, "Value", executeSqlWorkArgs.Justification);
        form.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => executeSqlWorkArgs.Justification = value));
        form.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => executeSqlWorkArgs.Justification));
        form.CloseComponent();
        form.OpenComponent<PulseValidationMessage<string>>(42);
        form.AddComponentParameter(43, "For", (Expression<Func<string>>)(() => executeSqlWorkArgs.Justification));
        form.CloseComponent();
        form.CloseElement();

        form.AddMarkupContent(44, "<button type=\"submit\" class=\"btn btn-primary\">Submit</button>");
    }

    private string FieldClass(Expression<Func<string>> field)
    {
        // Joins with a space, for example "form-control " followed by whatever the provider
        // returns for the field's current state.
        return "form-control " + editContext.FieldCssClass(field);
    }

    public class ExecuteSqlWorkArgs
    {
        /// <summary>
        /// SqlStatement carries both Required and the custom parser check, so syntax errors surface
        /// as field validation before any work is queued.
        /// </summary>
        [Required(ErrorMessage = "SQL Statement is required")]
        [CustomValidation(typeof(ExecuteSqlWorkArgs), nameof(ValidateSqlStatement))]
        public string SqlStatement { get; set; } = null!;

        [Required(ErrorMessage = "Connection String is required")]
        public string ConnectionStringName { get; set; } = null!;

        [Required(ErrorMessage = "Justification is required")]
        public string Justification { get; set; } = null!;

        /// <summary>
        /// Static with this signature so CustomValidationAttribute can call it. Returning Success
        /// means the value passed, and the member name attaches any error to the SqlStatement
        /// field.
        /// </summary>
        public static ValidationResult? ValidateSqlStatement(string? sqlStatement, ValidationContext context)
        {
            if (string.IsNullOrWhiteSpace(sqlStatement))
            {
                return new ValidationResult("Invalid SQL statement. Must not be null or white space.", 
                    new[] { nameof(SqlStatement) });
            }

            // Each parser error is appended after the prefix with a single space, so two errors
            // give "Invalid SQL statement. Error … Error …" in one message.
            if (!ValidateSql(sqlStatement, out var errors))
            {
                var errorMessage = "Invalid SQL statement.";
                foreach (var error in errors)
                {
                    errorMessage += " " + error;
                }
                return new ValidationResult(errorMessage, 
                    new[] { nameof(SqlStatement) });
            }

            return ValidationResult.Success;
        }
    }

    /// <summary>
    /// Checks syntax only: the statement is parsed with the SQL Server 2019 grammar and quoted
    /// identifiers on, but table names, permissions and what the statement does are not examined.
    /// Returns true with an empty list when parsing succeeds.
    /// </summary>
    public static bool ValidateSql(string sql, out IList<string> errors)
    {
        // Assigned first so callers always get a non-null list, even on the early whitespace
        // return.
        errors = new List<string>();

        if (string.IsNullOrWhiteSpace(sql))
        {
            errors.Add("SQL statement is required.");
            return false;
        }
        
        var parser = new TSql150Parser(true);
        using var reader = new StringReader(sql);
        
        // The parsed fragment is discarded; only the error list matters here.
        parser.Parse(reader, out var parseErrors);

        if (parseErrors.Count == 0)
            return true;

        foreach (var parseError in parseErrors)
        {
            errors.Add($"Error {parseError.Number}: Line {parseError.Line}, Col: {parseError.Column}, Offset: {parseError.Offset}: {parseError.Message}");
        }

        return false;
    }
} 
