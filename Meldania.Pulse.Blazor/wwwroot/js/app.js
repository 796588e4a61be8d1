// The functions the Blazor code calls by name through IJSRuntime.

window.onAfterFirstRender = function () {
    document.getElementById('light-dark-mode')?.addEventListener('click', function () {
        setTheme(document.documentElement.getAttribute('data-bs-theme') === 'dark' ? 'light' : 'dark');
    });
};

window.onAfterEveryRender = function () {
    document.querySelectorAll('[data-bs-toggle="tooltip"]').forEach(function (element) {
        bootstrap.Tooltip.getOrCreateInstance(element);
    });
};

window.setTheme = function (mode) {
    document.documentElement.setAttribute('data-bs-theme', mode);
};

window.prismHighlightAll = function () {
    Prism.highlightAll();
};

window.downloadFileFromStream = async function (fileName, streamRef) {
    const url = URL.createObjectURL(new Blob([await streamRef.arrayBuffer()]));
    const link = document.createElement('a');
    link.href = url;
    link.download = fileName ?? '';
    link.click();
    URL.revokeObjectURL(url);
};

window.jsTreeFunctions = {
    createTree: function (id, nodes, dotnetRef) {
        const tree = $('#' + id);
        tree.jstree('destroy');
        tree.on('changed.jstree', function (e, data) {
            if (data.action === 'select_node') {
                dotnetRef.invokeMethodAsync('HandleNodeSelection', data.selected);
            }
        }).jstree({ core: { data: nodes } });
    }
};

window.showToast = function (level, heading, text) {
    let container = document.getElementById('toast-container');
    if (!container) {
        container = document.createElement('div');
        container.id = 'toast-container';
        container.className = 'toast-container position-fixed top-0 end-0 p-3';
        document.body.appendChild(container);
    }
    const toast = document.createElement('div');
    toast.className = 'toast text-bg-' + ({ error: 'danger', info: 'info', success: 'success', warning: 'warning' }[level]);
    toast.setAttribute('role', 'alert');
    toast.innerHTML = '<div class="toast-header"><strong class="me-auto"></strong><button type="button" class="btn-close" data-bs-dismiss="toast"></button></div><div class="toast-body"></div>';
    toast.querySelector('strong').textContent = heading;
    toast.querySelector('.toast-body').textContent = text;
    toast.addEventListener('hidden.bs.toast', function () { toast.remove(); });
    container.appendChild(toast);
    bootstrap.Toast.getOrCreateInstance(toast).show();
};

window.initializeSelect2 = function (id, parentDropDownId) {
    $('#' + id).select2(parentDropDownId ? { dropdownParent: $(parentDropDownId) } : {});
};

window.setValuesSelect2 = function (id, values) {
    $('#' + id).val(values).trigger('change');
};

window.addSelect2EventListeners = function (id, dotnetRef) {
    $('#' + id)
        .on('select2:select', function (e) { dotnetRef.invokeMethodAsync('HandleSelect', e.params.data.id); })
        .on('select2:unselect', function (e) { dotnetRef.invokeMethodAsync('HandleUnselect', e.params.data.id); });
};

window.triggerChangeSelect2 = function (id) {
    $('#' + id).trigger('change');
};
